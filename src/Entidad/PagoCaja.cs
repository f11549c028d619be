/*
 * Holds one payment's header values, which callers fill in and CajaRepository.Pagar copies field
 * by field into stored-procedure parameters.
 */
namespace Entidad
{
    public class PagoCaja
    {
        public string ACCION { get; set; }
        public int CONTRI_N_CONSIS { get; set; }
        public int CAJUSU_N_CODIGO { get; set; }
        public int? CAAPCI_N_CODIGO { get; set; }
        public int PAGTIP_N_CODIGO { get; set; }
        public int ENTBAN_N_CODIGO { get; set; }
        public int PAGTAR_N_CODIGO { get; set; }
        public string PAGO_T_ESTADO { get; set; }
        public string PAGO_T_NUMDOC { get; set; }
        /// <summary>
        /// Kept as a double here, but Pagar sends it as a Decimal parameter.
        /// </summary>
        public double PAGO_D_MONTOT { get; set; }
        public int CUEEST_N_CODIGO { get; set; }
        public int CUMOES_N_CODIGO { get; set; }
        /// <summary>
        /// This is a string, not a DateTime, and Pagar sends it as VarChar.
        /// </summary>
        public string FECHA_PROYECCION { get; set; }
        public int EMPAGE_N_CODIGO { get; set; }
        public string PAGO_T_HOSTNA { get; set; }
        public string PAGO_T_IPHOST { get; set; }
        public string PAGO_T_MACHOS { get; set; }
        public string PAGO_T_OBSERV { get; set; }
    }
}
