/*
 * Body of the authorization call: channel, capture settings and the Order to charge.
 */
namespace PlataformaOnline.ModelsVisa
{
    public class AuthorizationRequest
    {
        public string channel { get; set; }
        public string captureType { get; set; }
        public bool countable { get; set; }
        public Order order { get; set; }
    }
}
