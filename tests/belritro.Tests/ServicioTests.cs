/*
 * Tests the Program wrappers against a running service, using the Url and the two taxpayers'
 * Nit/Clave pairs imported statically from EnServicio. Most tests sign in with gettoken, send a
 * document through Enviar with a number from Numero(), and then check either the raw JSON or the
 * flattened name=value| text a wrapper builds from it. Sending its own document lets each test
 * assert on that document, even though other tests post to the same service. The second taxpayer,
 * Nit2, is the buyer and the source of a foreign token, so the tests can check that the service
 * refuses data to the wrong issuer. Some assertions read the request body the service received
 * through Instancia.Cuerpo.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using belritro;
using Newtonsoft.Json.Linq;
using Xunit;
using static belritro.Tests.EnServicio;
using PdfDocument = UglyToad.PdfPig.PdfDocument;

namespace belritro.Tests
{
    /// <summary>Sign-in and the taxpayer's own data.</summary>
    public class ObligadoTests
    {
        /// <summary>
        /// Each test class gets its own Program, and every call takes the URL or token it needs as
        /// an argument.
        /// </summary>
        private readonly Program p = new Program();
        private readonly string url = Url;

        [Fact]
        public void Gettoken_GivesATokenOnlyForTheRightPassword()
        {
            // A good password gives a non-empty token, and the request body must carry the nit as
            // the documento_obligado part of a multipart form. A wrong password gives "" rather
            // than an exception.
            Assert.NotEqual("", p.gettoken(Nit, Clave));
            Assert.Contains("name=\"documento_obligado\"\r\n\r\n" + Nit + "\r\n--", Instancia.Cuerpo);
            Assert.Equal("", p.gettoken(Nit, "otra"));
        }

        [Fact]
        public void Panel_CountsTheObligadosDocumentsAndRefusesAnotherObligadosToken()
        {
            string token = p.gettoken(Nit, Clave);
            // Sending one document first guarantees the count is at least 1, however many
            // documents other tests have sent.
            Enviar(p, token, Nit, "SETP", Numero());
            var panel = JObject.Parse(p.panel_obligado(Nit, token));
            Assert.Equal("0", (string)panel["codigo_error"]);
            Assert.True((int)panel["resultado"]["documentos"] >= 1);

            // A valid token for Nit2 used on Nit's panel is refused with error 11. The test passes
            // that error through MsgError.
            string ajeno = p.panel_obligado(Nit, p.gettoken(Nit2, Clave2));
            Assert.Equal("codigo=11|mensaje=Token|descripcion=Token no esta asociado al documento del obligado SOFE.", p.MsgError(ajeno));
        }

        [Fact]
        public void Rango_GivesTheNextNumberNotYetUsed()
        {
            string token = p.gettoken(Nit, Clave);
            // Re-reads the second range in resultado on every call. After a FEX document is sent
            // with the current number, the next number must rise by one. For example, 42 becomes
            // 43.
            Func<string> siguiente = () => (string)JObject.Parse(p.rango_facturacion_obligado(Nit, token))["resultado"][1]["siguiente_numero"];
            string numero = siguiente();
            Enviar(p, token, Nit, "FEX", numero);
            Assert.Equal((long.Parse(numero) + 1).ToString(), siguiente());
        }

        [Fact]
        public void DatosObligados_AndOblFlattenTheSameData()
        {
            string token = p.gettoken(Nit2, Clave2);
            var datos = JObject.Parse(p.datos_obligados(token, Nit2));
            Assert.Equal("Distribuidora del Valle Ltda.", (string)datos["resultado"]["informacion_basica"]["razon_social"]);

            // Obl takes the base URL ending in /api/v2/. It signs in itself and flattens the
            // token, the resolution and the taxpayer data into one line of name=value| pairs,
            // where empty values stay as, for example, "primer_nombre=".
            string linea = p.Obl(Nit2, url + "/api/v2/");
            Assert.Contains("token=" + token + "|", linea);
            Assert.EndsWith("fecha_resolucion=2025-02-10|numero_resolucion=18764000009012|rango_inicial=100|rango_final=600|prefijo=DV|fecha_vigencia_desde=2025-02-10|fecha_vigencia_hasta=2027-02-10|clave_tecnica=b7e4d2a1c9f80e6d3b5a7c1e9f2d4b6a8c0e3f5d|" +
                "tipo_contribuyente=1|tipo_regimen=49|tipo_documento=31|numero_documento=800199436|razon_social=Distribuidora del Valle Ltda.|primer_nombre=|segundo_nombre=|apellidos=|cod_pais=CO|pais=Colombia|departamento=Valle del Cauca|ciudad=Cali|zona=760001|direccion=Calle 5 # 38-25", linea);
        }

        [Fact]
        public void Sofecli_GivesTheQuotaLeftOrSaysUnknown()
        {
            // Split('=')[5] is the text after the sixth '='. That is cant_trans_disponible,
            // provided it is the last field and no earlier value holds '='.
            string antes = p.sofecli(url, Nit);
            Enviar(p, p.gettoken(Nit, Clave), Nit, "SETP", Numero());
            string despues = p.sofecli(url, Nit);
            Assert.StartsWith("documento=900123456|nombre=|apellido=|razon_social=Comercializadora Andina S.A.S.|cant_trans_disponible=", despues);
            // Sending one document must use up exactly one transaction from the quota.
            Assert.Equal(int.Parse(antes.Split('=')[5]) - 1, int.Parse(despues.Split('=')[5]));
            // An unknown nit gives a fixed text instead of an empty line.
            Assert.Equal("Cliente No registrado En SOFE", p.sofecli(url, "123"));
        }

        [Fact]
        public void ConsultaCorreo_GivesTheBuyersMailToItsIssuerOnly()
        {
            // The sixth argument to Enviar makes 1020304050 the buyer. The buyer's mail is then
            // given to the issuer, and a wrong password gives error 401.
            Enviar(p, p.gettoken(Nit, Clave), Nit, "SETP", Numero(), "1020304050");
            var correo = JObject.Parse(p.consulta_correo_adquiriente("1020304050", Nit, Clave));
            Assert.Equal("compras@valle.example", (string)correo["resultado"]["correo_electronico"]);
            Assert.Equal("401", (string)JObject.Parse(p.consulta_correo_adquiriente("1020304050", Nit, "otra"))["codigo_error"]);
        }

        [Fact]
        public void Consultas_WithNoAnswerSayNothingFoundInsteadOfThrowing()
        {
            // Uses the base URL from SinRespuesta. The assertions expect Obl and montoletras to
            // answer "" when the service gives no reply.
            string muerto = SinRespuesta();
            Assert.Equal("", p.Obl(Nit, muerto + "/api/v2/"));
            Assert.Equal("", p.montoletras(muerto + "/api/montoletras", p.gettoken(Nit, Clave), "100"));
            // With no service at all, crmcli and sofecli answer their "not registered" texts and
            // transacciones_emitidas answers "", instead of throwing.
            SinServicio(() =>
            {
                Assert.Equal("Cliente No registrado CRM", p.crmcli("", Nit));
                Assert.Equal("Cliente No registrado En SOFE", p.sofecli("", Nit));
                Assert.Equal("", p.transacciones_emitidas(Nit, "", "", "", "SETP", "1", ""));
            });
        }
    }

    /// <summary>Commercial clients and catalogues.</summary>
    public class CatalogoTests
    {
        /// <summary>
        /// Catalogue lookups need no token. Only montoletras signs in.
        /// </summary>
        private readonly Program p = new Program();
        private readonly string url = Url;

        [Fact]
        public void ClienteComercial_IsFoundByCrmcli()
        {
            // A fresh number from Numero() is used as the identification, so every run registers a
            // client that did not exist before.
            string id = Numero();
            // cliente_comercial takes the client's fields in a fixed order, with the endpoint
            // last. A codigo_error of "0" means the client was stored.
            var alta = JObject.Parse(p.cliente_comercial("Ferreteria El Tornillo", "31", id, "05", "05001", "", "", "Calle 10 # 20-30", "", "", "", "ventas@tornillo.example", "tornillo", "S3creta", "1", "48", "1", "6041234567", "3001234567", "tornillo.example", "4690", url + "/api/cliente_comercial"));
            Assert.Equal("0", (string)alta["codigo_error"]);

            // crmcli finds the client by document, with an empty base URL here. It flattens the
            // client into codigo|nombre|documento|... and includes the codigo that the
            // registration returned.
            Assert.Equal("codigo=" + alta["resultado"]["codigo"] + "|nombre=Ferreteria El Tornillo|documento=" + id + "|direccion=Calle 10 # 20-30|telefono=6041234567|correo_electronico=ventas@tornillo.example|n_usuario_comercial=tornillo|cod_tipo_documento=31|cod_tipo_regimen=48|cod_tipo_contribuyente=1", p.crmcli("", id));
            Assert.Equal("Cliente No registrado CRM", p.crmcli("", Numero()));
        }

        [Fact]
        public void ClienteComercial_WithoutIdentificacionIsRefused()
        {
            // With an empty identificacion the service answers 400 instead of storing the client.
            var alta = JObject.Parse(p.cliente_comercial("Sin Documento", "31", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", url + "/api/cliente_comercial"));
            Assert.Equal("400", (string)alta["codigo_error"]);
        }

        /// <summary>
        /// pargen flattens each catalogue entry to codigo=..|nombre=.. followed by ';'. For
        /// localizacionDep it uses dep=code-name|mun=code-name instead.
        /// </summary>
        [Theory]
        [InlineData("medio_pago", "codigo=10|nombre=Efectivo;")]
        [InlineData("forma_pago", "codigo=1|nombre=Contado;codigo=2|nombre=Crédito;")]
        [InlineData("codigo_ciiu", "codigo=4690|nombre=Comercio al por mayor no especializado;")]
        [InlineData("tipo_identificacion", "codigo=13|nombre=Cédula de ciudadanía;")]
        [InlineData("tipo_regimen", "codigo=48|nombre=Responsable del impuesto sobre las ventas - IVA;")]
        [InlineData("tipo_contribuyente", "codigo=1|nombre=Persona Jurídica y asimiladas;")]
        [InlineData("moneda", "codigo=COP|nombre=Peso colombiano;")]
        [InlineData("localizacion", "codigo=CO|nombre=Colombia;codigo=EC|nombre=Ecuador;")]
        [InlineData("responsabilidades", "codigo=O-13|nombre=Gran contribuyente;")]
        [InlineData("localizacionDep", "dep=05-Antioquia|mun=001-Medellín;dep=05-Antioquia|mun=088-Bello;")]
        public void Pargen_ListsEachCatalogue(string tipo, string inicio)
        {
            Assert.StartsWith(inicio, p.pargen(tipo, url + "/api/parametros"));
        }

        [Fact]
        public void Pargen_DepartmentsComeOnlyFromTheFirstCountry()
        {
            // localizacionDep stops at Palmira, the last Colombian municipality. The Ecuadorian
            // entry that parametros lists (Pichincha, Quito) never appears here.
            Assert.EndsWith("dep=76-Valle del Cauca|mun=520-Palmira;", p.pargen("localizacionDep", url + "/api/parametros"));
        }

        /// <summary>
        /// div takes a three-letter catalogue code plus that catalogue's own endpoint, and gives
        /// the same codigo=..|nombre=..; format as pargen.
        /// </summary>
        [Theory]
        [InlineData("MEP", "medio_pago", "codigo=10|nombre=Efectivo;")]
        [InlineData("FOP", "forma_pago", "codigo=1|nombre=Contado;")]
        [InlineData("CII", "codigo_ciiu", "codigo=4690|")]
        [InlineData("IDE", "tipo_identificacion", "codigo=13|")]
        [InlineData("REG", "tipo_regimen", "codigo=48|")]
        [InlineData("CON", "tipo_contribuyente", "codigo=1|")]
        [InlineData("MON", "moneda", "codigo=COP|nombre=Peso colombiano;codigo=EUR|nombre=Euro;")]
        [InlineData("UBI", "localizacion", "codigo=CO|nombre=Colombia;")]
        [InlineData("RES", "responsabilidades", "codigo=O-13|")]
        public void Div_ListsEachCatalogue(string tipo, string nombre, string inicio)
        {
            Assert.StartsWith(inicio, p.div(tipo, url + "/api/parametros/" + nombre));
        }

        [Fact]
        public void Parametros_ListsMunicipalitiesByDepartment()
        {
            // parametros with UBI lists every municipality of every country, as dep=name|mun=name;
            // with no codes.
            Assert.Equal("dep=Antioquia|mun=Medellín;dep=Antioquia|mun=Bello;dep=Antioquia|mun=Itagüí;dep=Bogotá D.C.|mun=Bogotá D.C.;dep=Valle del Cauca|mun=Cali;dep=Valle del Cauca|mun=Palmira;dep=Pichincha|mun=Quito;",
                p.parametros("", "UBI", url + "/api/parametros/localizacion"));
        }

        [Fact]
        public void Montoletras_SpellsTheAmount()
        {
            // The service's spelling differs from the local montoletra: it says "pesos con
            // cincuenta centavos" instead of "con 50/100".
            Assert.Equal("ciento diecinueve mil quinientos pesos con cincuenta centavos", p.montoletras(url + "/api/montoletras", p.gettoken(Nit, Clave), "119500.50"));
        }
    }

    /// <summary>Issued documents: replies, queries and their PDF.</summary>
    public class DocumentoTests
    {
        private readonly Program p = new Program();
        private readonly string url = Url;

        [Fact]
        public void Desrespfac_ReadsASuccessfulSend()
        {
            string numero = Numero();
            string respuesta = Enviar(p, p.gettoken(Nit, Clave), Nit, "SETP", numero);
            string cufe = (string)JObject.Parse(respuesta)["resultado"]["cufe"];
            // The service's CUFE is 96 characters, unlike the 40-character hash the local cufe
            // method returns.
            Assert.Equal(96, cufe.Length);
            // desrespfac flattens a successful reply to codigo_error=0|transaccion=... and
            // includes the cufe and the document's URL under /documentos/.
            Assert.StartsWith("codigo_error=0|transaccion=", p.desrespfac(respuesta));
            Assert.Contains("|cufe=" + cufe + "|url_representacion_grafica=" + url + "/documentos/", p.desrespfac(respuesta));
        }

        [Fact]
        public void Desrespfac_ReadsAValidationError()
        {
            // An empty document number gives error 400. desrespfac joins each validation problem
            // as "propiedad: ... descripcion:..." followed by a trailing space.
            string respuesta = Enviar(p, p.gettoken(Nit, Clave), Nit, "SETP", "");
            Assert.Equal("codigo_error=400|descripcion_error=Documento con errores de validacion|resultado=propiedad: encabezado.id_factura descripcion:El numero del documento es obligatorio ", p.desrespfac(respuesta));
        }

        [Fact]
        public void Getcufe_FindsTheStoredDocumentOnlyForItsIssuer()
        {
            string token = p.gettoken(Nit, Clave);
            string numero = Numero();
            string cufe = (string)JObject.Parse(Enviar(p, token, Nit, "SETP", numero))["resultado"]["cufe"];
            // getcufe finds the document only with the matching prefix and number. The same number
            // under FEX gives 404.
            Assert.Equal(cufe, (string)JObject.Parse(p.getcufe(url + "/api/getcufe", token, Nit, numero, "SETP"))["resultado"]["cufe"]);
            Assert.Equal("404", (string)JObject.Parse(p.getcufe(url + "/api/getcufe", token, Nit, numero, "FEX"))["codigo_error"]);
            // Nit2's token asking about Nit's document is refused with error 11.
            Assert.Equal("11", (string)JObject.Parse(p.getcufe(url + "/api/getcufe", p.gettoken(Nit2, Clave2), Nit, numero, "SETP"))["codigo_error"]);
        }

        [Fact]
        public void TransaccionesEmitidas_FindsByPrefixAndNumber()
        {
            string token = p.gettoken(Nit, Clave);
            string numero = Numero();
            Enviar(p, token, Nit, "SETP", numero);
            // transacciones_emitidas answers a JSON array. Prefix plus number gives exactly one
            // entry, and a new document's acceptance state is "N".
            var lista = JArray.Parse(p.transacciones_emitidas(Nit, token, "", "", "SETP", numero, ""));
            Assert.Single(lista);
            Assert.Equal("N", (string)lista[0]["aceptacion_rechazo_estado"]);
            Assert.Empty(JArray.Parse(p.transacciones_emitidas(Nit, token, "", "", "FEX", numero, "")));
        }

        [Fact]
        public void TransaccionesRechazadas_FiltersByDateCufeAndNumber()
        {
            string token = p.gettoken(Nit, Clave);
            string numero = Numero();
            string cufe = (string)JObject.Parse(Enviar(p, token, Nit, "SETP", numero))["resultado"]["cufe"];
            // The date filters take yyyy-MM-dd. Today's local date covers documents sent during
            // this test.
            string hoy = DateTime.Today.ToString("yyyy-MM-dd");

            string porCufe = p.transacciones_emitidas_rechazadas(Nit, token, hoy, hoy, "", "", cufe);
            // destrans flattens the first match to cufe=...|url_representacion_pdf=... pointing
            // under /documentos/.
            Assert.StartsWith("cufe=" + cufe + "|url_representacion_pdf=" + url + "/documentos/", p.destrans(porCufe));
            Assert.Single(JArray.Parse(p.transacciones_emitidas_rechazadas(Nit, token, hoy, hoy, "SETP", numero, "")));
            Assert.Empty(JArray.Parse(p.transacciones_emitidas_rechazadas(Nit, token, hoy, hoy, "FEX", numero, "")));
            var porPrefijo = JArray.Parse(p.transacciones_emitidas_rechazadas(Nit, token, hoy, hoy, "SETP", "", ""));
            Assert.Contains(porPrefijo, r => (string)r["numero_documento"] == numero);
            Assert.All(porPrefijo, r => Assert.Equal("SETP", (string)r["prefijo"]));
            // A range starting tomorrow excludes today's document, even when the cufe matches.
            Assert.Empty(JArray.Parse(p.transacciones_emitidas_rechazadas(Nit, token, DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), DateTime.Today.AddDays(2).ToString("yyyy-MM-dd"), "", "", cufe)));

            // After a claim the document is no longer "N".
            p.reclamoRD(url + "/api/radian/reclamo", p.gettoken(Nit2, Clave2), Nit2, "2", cufe, "", "");
            // A claim from Nit2 moves the document out of the "N" state, so the cufe filter no
            // longer finds it in this list.
            Assert.Empty(JArray.Parse(p.transacciones_emitidas_rechazadas(Nit, token, hoy, hoy, "", "", cufe)));
        }

        [Fact]
        public void Genpdf_AnswersTheUrlOfAKnownDocumentOnly()
        {
            string token = p.gettoken(Nit, Clave);
            string numero = Numero();
            Enviar(p, token, Nit, "SETP", numero);
            // The uniqid comes from the listing, and genpdf looks the document up by it.
            string uniqid = (string)JArray.Parse(p.transacciones_emitidas(Nit, token, "", "", "SETP", numero, ""))[0]["uniqid"];
            Assert.Equal(url + "/documentos/" + uniqid + ".pdf", (string)JObject.Parse(p.genpdf(uniqid))["resultado"]["url_representacion_pdf"]);
            Assert.Equal("404", (string)JObject.Parse(p.genpdf("no-existe"))["codigo_error"]);
        }

        [Fact]
        public void Browser1_AndBrowser_SaveTheDocumentsPdf()
        {
            string numero = Numero();
            var resultado = JObject.Parse(Enviar(p, p.gettoken(Nit, Clave), Nit, "SETP", numero))["resultado"];
            string pdfUrl = (string)resultado["url_representacion_grafica"];
            // browser1 saves to this name with ".pdf" appended. browser saves example.pdf in the
            // working directory, as the loop below shows.
            string archivo = Path.Combine(Path.GetTempPath(), "factura" + numero);

            // Both end by asking the desktop to open the saved file, which Mono on Linux cannot do.
            try { p.browser1(pdfUrl, archivo); } catch (Win32Exception) { }
            try { p.browser(pdfUrl); } catch (Win32Exception) { }

            foreach (string guardado in new[] { archivo + ".pdf", "example.pdf" })
                using (var pdf = PdfDocument.Open(guardado))
                {
                    // Both saved files must be the PDF of this document: its number with prefix,
                    // and its CUFE, on page 1.
                    Assert.Contains("Numero: SETP" + numero, pdf.GetPage(1).Text);
                    Assert.Contains("CUFE: " + resultado["cufe"], pdf.GetPage(1).Text);
                }
        }
    }

    /// <summary>RADIAN events on a stored document.</summary>
    public class RadianTests
    {
        private readonly Program p = new Program();
        private readonly string url = Url;

        /// <summary>
        /// Sends a fresh SETP document from Nit and returns its 96-character CUFE, for Nit2 to act
        /// on as buyer.
        /// </summary>
        private string Cufe()
        {
            return (string)JObject.Parse(Enviar(p, p.gettoken(Nit, Clave), Nit, "SETP", Numero()))["resultado"]["cufe"];
        }

        [Fact]
        public void AcuseYReclamo_AreRecordedAndListedByHistorico()
        {
            string cufe = Cufe();
            string token = p.gettoken(Nit2, Clave2);
            // The person and the software are passed as '|'-separated field strings. desacuse
            // flattens the reply to
            // codigo_error|descripcion_error|tiempo_ejecucion|cude|numero_evento|url_representacion_xml|entorno|ErrorMessgae_DIAN,
            // in that order.
            string acuse = p.desacuse(p.acuse_reciboRD(url + "/api/radian/acuse_recibo", token, Nit2, cufe, "tipo_identificacion=13|identificacion=1020304050|nombres=Ana|apellidos=Gomez|cargo=Auxiliar|area=Compras|", "nombre=ERP Andino|tipo=1|tipo_ambiente_dian=2|identificador_transmision=T-1"));
            // The request body has to end with the text held in Cierre. The same check is repeated
            // after the claim.
            Assert.EndsWith(Cierre, Instancia.Cuerpo);
            // The cude must be 96 lowercase hex characters and the number fields digits only. On
            // success the DIAN message is empty.
            Assert.Matches("^codigo_error=0\\|descripcion_error=\\|tiempo_ejecucion=\\d+\\|cude=[0-9a-f]{96}\\|numero_evento=\\d+\\|url_representacion_xml=.+\\|entorno=PRUEBAS\\|ErrorMessgae_DIAN=\\|$", acuse);
            string reclamo = p.desacuse(p.reclamoRD(url + "/api/radian/reclamo", token, Nit2, "2", cufe, "", "nombre=ERP Andino|tipo_ambiente_dian=2"));
            Assert.EndsWith(Cierre, Instancia.Cuerpo);
            Assert.StartsWith("codigo_error=0|", reclamo);

            // deseventos joins each event as !name:value pairs ending in ';'. Both events must be
            // listed, each with the buyer Nit2 as sender and Nit as receiver.
            string eventos = p.deseventos(p.historico_eventosRD(url + "/api/radian/historico_eventos", token, Nit2, cufe, "2"));
            Assert.Contains("|resultado=numero:", eventos);
            Assert.Contains("!codigo:030!descripcion:Acuse de recibo de Factura Electronica de Venta!", eventos);
            Assert.Contains("!codigo:031!descripcion:Reclamo de la Factura Electronica de Venta!", eventos);
            Assert.Contains("!emisor_nombre:Distribuidora del Valle Ltda.!emisor_identificacion:800199436!receptor_nombre:Comercializadora Andina S.A.S.!receptor_identificacion:900123456;", eventos);
        }

        [Fact]
        public void Acuse_OnAnUnknownCufeIsAnError()
        {
            string acuse = p.desacuse(p.acuse_reciboRD(url + "/api/radian/acuse_recibo", p.gettoken(Nit2, Clave2), Nit2, "abc", "", ""));
            // An unknown CUFE is rejected with 404. The DIAN message field then carries "Documento
            // no encontrado".
            Assert.StartsWith("codigo_error=404|descripcion_error=El CUFE no corresponde a un documento recibido|", acuse);
            Assert.EndsWith("|ErrorMessgae_DIAN=Documento no encontrado|", acuse);
        }

        [Fact]
        public void LectorCufe_SaysWhetherTheCufeIsKnown()
        {
            string token = p.gettoken(Nit2, Clave2);
            string cufe = Cufe();
            Assert.StartsWith("codigo_error=0|descripcion_error=CUFE registrado", p.deslector_cufeRD(p.lector_cufeRD(url + "/api/radian/lector_cufe", token, Nit2, cufe)));
            // The CUFE travels as the value of one multipart form part, followed by the boundary.
            Assert.Contains("\r\n\r\n" + cufe + "\r\n------", Instancia.Cuerpo);
            Assert.StartsWith("codigo_error=404|", p.deslector_cufeRD(p.lector_cufeRD(url + "/api/radian/lector_cufe", token, Nit2, "abc")));
        }

        [Fact]
        public void DocumentosEmitidos_FiltersOrdersAndPages()
        {
            // Only this test sends documents for Nit2, so its list is this test's own.
            string token = p.gettoken(Nit2, Clave2);
            string ruta = url + "/api/radian/documentos_emitidos";
            // Sends DV documents 101, 102 and 103 from Nit2 with Nit as buyer.
            for (int i = 0; i < 3; i++)
                Enviar(p, token, Nit2, "DV", (101 + i).ToString(), Nit);
            string hoy = DateTime.Today.ToString("yyyy-MM-dd");

            // Page "0" and size "0" give every match. Sorted DESC by numero_documento this is 103,
            // 102, 101.
            var todos = JObject.Parse(p.documentos_emitidosRD(ruta, token, Nit2, "0", "0", "numero_documento", "DESC", hoy, hoy, "", ""));
            Assert.Equal(new[] { "103", "102", "101" }, ((JArray)todos["resultado"]).Select(r => (string)r["numero_documento"]));
            // Page 1 with size 1, sorted ASC, skips 101 and gives only 102, so pages count from
            // zero.
            var pagina = JObject.Parse(p.documentos_emitidosRD(ruta, token, Nit2, "1", "1", "numero_documento", "ASC", hoy, hoy, "", ""));
            Assert.Equal("102", (string)pagina["resultado"].Single()["numero_documento"]);
            // With no dates, the number filter alone finds the single document 101.
            Assert.Single(JObject.Parse(p.documentos_emitidosRD(ruta, token, Nit2, "0", "0", "fc", "ASC", "", "", "101", ""))["resultado"]);
            // A start date of tomorrow matches none of the documents sent today.
            Assert.Empty(JObject.Parse(p.documentos_emitidosRD(ruta, token, Nit2, "0", "0", "fc", "ASC", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), "", "", ""))["resultado"]);
        }
    }
}
