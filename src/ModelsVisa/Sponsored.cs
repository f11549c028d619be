/*
 * Plain merchant details, all strings, with no validation of any value.
 */
namespace PlataformaOnline.ModelsVisa
{
    public class Sponsored
    {
        public string merchantId { get; set; }
        public string name { get; set; }
        public string mcci { get; set; }
        public string address { get; set; }
        public string phoneNumber { get; set; }
    }
}
