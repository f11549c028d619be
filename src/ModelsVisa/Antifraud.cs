/*
 * Client address and merchant data carried by a session token request.
 */
namespace PlataformaOnline.ModelsVisa
{
    public class Antifraud
    {
        public string clientIp { get; set; }
        public MerchantDefineData merchantDefineData { get; set; }
    }
}
