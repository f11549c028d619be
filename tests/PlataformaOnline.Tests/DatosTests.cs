/*
 * Runs the data layer against a database loaded with known rows and checks the exact codes,
 * amounts and names each repository returns for codes 1001 and 1002. Each check builds a fresh
 * repository and reads its result directly. One test also writes a payment through
 * CajaRepository.Pagar, then reads it back through two report queries using the code Pagar
 * returned. Where sequences are compared, Assert.Equal checks element order as well as members.
 */
using Entidad;
using PlataformaOnline.Models;
using PlataformaOnline.Repositories;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace PlataformaOnline.Tests
{
    /// <summary>
    /// The data layer's calls with no screen, through the repositories as the site's code calls
    /// them, against the rows of Datos.sql.
    /// </summary>
    public class DatosTests
    {
        [Fact]
        public void CuentasDetalleResumenYCaja()
        {
            var repositorio = new CuentaRepository();
            var todas = repositorio.ObtenerCuenta(1001, "", 0, 0, 0, "");
            // The repository's row order 5003, 5004, 5001, 5002 is part of what is tested, not
            // just which accounts appear.
            Assert.Equal(new[] { 5003, 5004, 5001, 5002 }, todas.Select(c => c.CUENTA_N_CODIGO));
            // Single() fails unless exactly one row comes back; with 1 as the third argument, that
            // row carries PREHIS_N_CODIGO -1.
            Assert.Equal(-1, new CuentaRepository().ObtenerCuenta(1001, "", 1, 0, 0, "").Single().PREHIS_N_CODIGO);
            // With 2 as the third argument and both year bounds at 2023, the list narrows to 5003
            // and 5004.
            var canceladas2023 = new CuentaRepository().ObtenerCuenta(1001, "", 2, 2023, 2023, "");
            Assert.Equal(new[] { 5003, 5004 }, canceladas2023.Select(c => c.CUENTA_N_CODIGO));
            // Only the last argument changes here: "2" keeps 5004 and 5002, again in that order.
            Assert.Equal(new[] { 5004, 5002 }, new CuentaRepository().ObtenerCuenta(1001, "", 0, 0, 0, "2").Select(c => c.CUENTA_N_CODIGO));

            // The summary takes the same six arguments as ObtenerCuenta; with 1 in third place it
            // gives a single 2024 row totalling 120.50.
            var resumen = new CuentaRepository().ObtenerCuentaResumen(1001, "", 1, 0, 0, "").Single();
            Assert.Equal(2024, resumen.ANOFIS_N_CODIGO);
            Assert.Equal(120.50m, resumen.CUENTA_D_TOTAL);

            // Across the 2000 to 2030 year range, exactly one row is left: account 5001 with
            // CUENTA_D_INSOLU 118.50.
            var caja = new CuentaRepository().ObtenerCuentaCaja(1001, "", 2000, 2030).Single();
            Assert.Equal(5001, caja.CUENTA_N_CODIGO);
            Assert.Equal(118.50m, caja.CUENTA_D_INSOLU);
        }

        [Fact]
        public void PagoConDetalleApareceEnLosRecibos()
        {
            // Detail rows go to Pagar as a DataTable. The one row's Deuda of 50.00 equals the
            // header's PAGO_D_MONTOT, and CodigoCuenta is a string column even though account
            // codes are ints elsewhere.
            var detalle = new DataTable();
            detalle.Columns.Add("CodigoCuenta", typeof(string));
            detalle.Columns.Add("Accion", typeof(string));
            detalle.Columns.Add("Concepto", typeof(string));
            detalle.Columns.Add("Periodo", typeof(string));
            detalle.Columns.Add("Cantidad", typeof(decimal));
            detalle.Columns.Add("Deuda", typeof(decimal));
            detalle.Rows.Add("5002", "1", "ARBITRIOS MUNICIPALES", "1", 1m, 50.00m);
            var pago = new PagoCaja
            {
                ACCION = "1",
                CONTRI_N_CONSIS = 1002,
                CAJUSU_N_CODIGO = 11,
                PAGTIP_N_CODIGO = 2,
                PAGO_T_ESTADO = "PAGADO",
                PAGO_T_NUMDOC = "",
                PAGO_D_MONTOT = 50.00,
                PAGO_T_OBSERV = "PRUEBA"
            };

            // Pagar writes to the database, so every run adds another payment. It returns the new
            // payment's code, which the reads below use instead of counting rows.
            int codigo = new CajaRepository().Pagar(pago, detalle);

            // Earlier runs leave other receipts for 1002, so the predicate picks the one just
            // made. PAGO_D_MONTOT was sent as the double 50.00 and is read back and compared as a
            // decimal.
            var recibo = new ReporteRepository().ListarReciboCaja(1002).Single(r => r.PAGO_N_CODIGO == codigo);
            Assert.Equal(50.00m, recibo.PAGO_D_MONTOT);
            // Cashier user 11 on the payment is expected to show as user code CAJERO01 on the
            // receipt.
            Assert.Equal("CAJERO01", recibo.USUARI_T_CODUSU);
            var linea = new CajaRepository().ReporteCaja(codigo).Single();
            Assert.Equal(50.00m, linea.CUEDET_D_TOTAL);
            Assert.Equal("ROSA DIAZ", linea.CONTRI_T_NOMCOM);
        }

        [Fact]
        public void AperturasDeCajaDeUnDia()
        {
            var repositorio = new CajaRepository();
            // Openings are compared as int? and in order: code 10 has two on 10 May and one on 11
            // May. Code 11 has none on 10 May and gets an empty list, not null.
            Assert.Equal(new int?[] { 201, 202 }, repositorio.ConsultarCodigoApertura(10, new DateTime(2024, 5, 10)).Select(c => c.CAAPCI_N_CODIGO));
            Assert.Equal(new int?[] { 203 }, new CajaRepository().ConsultarCodigoApertura(10, new DateTime(2024, 5, 11)).Select(c => c.CAAPCI_N_CODIGO));
            Assert.Empty(new CajaRepository().ConsultarCodigoApertura(11, new DateTime(2024, 5, 10)));
        }

        [Fact]
        public void CoactivoPorAmbosRepositorios()
        {
            // Both repositories expose the same check, returning a DataTable whose first row holds
            // CONTRI_T_COACTIVO. An unknown code such as 9999 gives zero rows, so Rows.Count must
            // be checked before reading Rows[0].
            Assert.Equal("SI", new CuentaRepository().ValidacionContribuyenteCoactivo(1002).Rows[0]["CONTRI_T_COACTIVO"]);
            Assert.Equal("NO", new CajaRepository().ValidacionContribuyenteCoactivo(1001).Rows[0]["CONTRI_T_COACTIVO"]);
            Assert.Equal(0, new CajaRepository().ValidacionContribuyenteCoactivo(9999).Rows.Count);
        }

        [Fact]
        public void ProntoPagoYPagoAnual()
        {
            // 1001 still owes a 2024 account; 1002 owes only the current year's, none paid.
            Assert.Equal(0, new CajaRepository().CumpleRequisitoProntoPago(1001));
            Assert.Equal(1, new CajaRepository().CumpleRequisitoProntoPago(1002));
            // The single-payment check gives the same 0 and 1 as the early-payment check for these
            // two codes.
            Assert.Equal(0, new CajaRepository().CumplePago_unico_ProntoPago(1001));
            Assert.Equal(1, new CajaRepository().CumplePago_unico_ProntoPago(1002));
        }

        [Fact]
        public void TasasConYSinDescripcion()
        {
            // With only the year set, both 2024 rates come back as 301, 302. Adding TASA_T_DESTAS
            // "COPIA" narrows the result to 302 at 5.50.
            var todas = new TasaRepository().Listar(new Tasa { ANOFIS_N_CODIGO = 2024 });
            Assert.Equal(new[] { 301, 302 }, todas.Select(t => t.TASA_N_CODIGO));
            var copia = new TasaRepository().Listar(new Tasa { ANOFIS_N_CODIGO = 2024, TASA_T_DESTAS = "COPIA" }).Single();
            Assert.Equal(302, copia.TASA_N_CODIGO);
            Assert.Equal(5.50m, copia.TASA_D_VALTAS);
        }

        [Fact]
        public void TupaDetalleYOficinas()
        {
            // Empty strings act as no filter: "LICENCIA" alone finds 101 with PLAZO 15 and
            // MONTO_TUPA 120.00, while two empty arguments return both rows.
            var licencia = new TupaRepository().ConsultarTupa("LICENCIA", "").Single();
            Assert.Equal(101, licencia.CODIGO_TUPA);
            Assert.Equal(15, licencia.PLAZO);
            Assert.Equal(120.00m, licencia.MONTO_TUPA);
            Assert.Equal(2, new TupaRepository().ConsultarTupa("", "").Count);
            Assert.Equal(new[] { 1, 2 }, new TupaRepository().ConsultarTupaDetalle(101).Select(t => t.CODIGO_REQUISITO));
            Assert.Equal(2, new TupaRepository().Oficinas().Count);
        }

        [Fact]
        public void SinServidorLaConexionDaSuError()
        {
            // Opening a connection under an unknown name is expected to throw SqlException from
            // the connection attempt.
            Assert.Throws<SqlException>(() => new DatabaseRepository().GetConnection("SINSERVIDOR"));
        }

        [Fact]
        public void EncriptaDaElMd5EnBase64()
        {
            // Base64 of MD5 over the UTF-16LE bytes of "CLAVE123", worked out beforehand.
            Assert.Equal("2dDPoLV8ue6MuT3jh/d62A==", new DatabaseRepository().Encripta("CLAVE123"));
        }
    }
}
