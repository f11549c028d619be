/*
 * The order to authorize; amount is a double, not decimal, so cents may not be exact.
 */
namespace PlataformaOnline.ModelsVisa
{
    public class Order
    {
        public string tokenId { get; set; }
        public string purchaseNumber { get; set; }
        public double amount { get; set; }
        public string currency { get; set; }
    }
}
