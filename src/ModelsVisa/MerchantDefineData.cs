/*
 * Extra MDD fields for the antifraud block; MDD21 is a char and MDD77 an int.
 */
namespace PlataformaOnline.ModelsVisa
{
    public class MerchantDefineData
    {
        public string MDD4 { get; set; }
        public char MDD21 { get; set; }
        public string MDD32 { get; set; }
        public string MDD75 { get; set; }
        public int MDD77 { get; set; }
    }
}
