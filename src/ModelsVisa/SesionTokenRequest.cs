/*
 * Body of the session token call; amounts are double and antifraud carries client data.
 */
namespace PlataformaOnline.ModelsVisa
{
    public class SesionTokenRequest
    {
        public string channel { get; set; }
        public double amount { get; set; }
        public double recurrenceMaxAmount { get; set; }
        public Antifraud antifraud { get; set; }
    }
}
