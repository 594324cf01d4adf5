/*
 * Runs each document-sending method of Program against the service reached through EnServicio's
 * Url. It checks both the codes those methods return and what the service stored. Entrada reads a
 * tab-separated sample into ordered name/value pairs. EnviarNumero stamps a fresh document number
 * into the header and passes any per-argument change on to Enviar, which fills in the endpoint, a
 * fresh token and the working folder, picks the overload whose parameter names match, and invokes
 * it by reflection. Guardado finds the stored document by the cufe in the reply, and the tests
 * compare its JSON with values read straight from the sample text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using belritro;
using Newtonsoft.Json.Linq;
using Servicio;
using Xunit;
using static belritro.Tests.EnServicio;

namespace belritro.Tests
{
    /// <summary>
    /// The document senders, fed the sample inputs in entradas/ (one line an argument, in the
    /// order of the signature) against the service stand-in.
    /// </summary>
    public class EnviosTests
    {
        /// <summary>
        /// Password for each issuer NIT a sample may name in documento_obligado; an issuer missing
        /// here makes Enviar throw KeyNotFoundException before anything is sent.
        /// </summary>
        private static readonly Dictionary<string, string> Claves = new Dictionary<string, string> { { Nit, Clave }, { "900555444", "Caribe#2025" }, { "900555666", "Notas#2025" } };

        private readonly Program p = new Program();
        private readonly string url = Url;
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own empty folder; the
        /// Error_* marker files a test counts can only come from its own sends.
        /// </summary>
        private readonly string ruta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "belritro-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>The sample's arguments, by name, in the order of the method's signature.</summary>
        private static List<KeyValuePair<string, string>> Entrada(string archivo)
        {
            // Each line must hold at least one tab: the first column is the argument name and the
            // second its value, and any further columns are ignored. A line without a tab throws
            // IndexOutOfRangeException.
            return File.ReadAllLines(Path.Combine("entradas", archivo + ".tsv"))
                .Select(l => l.Split('\t')).Select(c => new KeyValuePair<string, string>(c[0], c[1])).ToList();
        }

        private string Enviar(string metodo, List<KeyValuePair<string, string>> entrada, Func<string, string, string> cambio = null)
        {
            // The template is rewritten on every call, so any sample value holding the placeholder
            // text always points at an existing file in this test's folder.
            string plantilla = Path.Combine(ruta, "plantilla.html");
            File.WriteAllText(plantilla, "<html><body>{cufe}</body></html>");
            // Single throws unless the sample names exactly one issuer.
            string obligado = entrada.Single(e => e.Key == "documento_obligado").Value;
            string token = p.gettoken(obligado, Claves[obligado]);
            // Chooses the overload whose parameter names equal, in order, the sample's first
            // names; a sample with extra trailing lines still matches the shorter signature. Only
            // the first matching overload is used, and First throws if none matches.
            var parametros = typeof(Program).GetMethods().Where(m => m.Name == metodo)
                .Select(m => m.GetParameters()).First(ps => ps.Select(x => x.Name).SequenceEqual(entrada.Take(ps.Length).Select(e => e.Key)));
            var argumentos = entrada.Take(parametros.Length).Select(e =>
            {
                // urlp, token and ruta are always replaced, whatever the sample holds. For
                // example, nota_creditovp is sent to Url + "/api/vp/nota_creditovp".
                string valor = e.Key == "urlp" ? url + "/api/vp/" + metodo
                    : e.Key == "token" ? token
                    : e.Key == "ruta" ? ruta
                    : e.Value.Replace("<path of a template file>", plantilla);
                // cambio runs after these substitutions, so a test can still override the
                // generated endpoint, token or folder with a value of its own.
                return cambio == null ? valor : cambio(e.Key, valor);
            }).ToArray();
            // The overload is looked up again by the chosen parameter types, so the call matches
            // the names found above. An exception thrown by the sender surfaces wrapped in
            // TargetInvocationException.
            return (string)typeof(Program).GetMethod(metodo, parametros.Select(x => x.ParameterType).ToArray()).Invoke(p, argumentos);
        }

        /// <summary>What the stand-in stored for the document whose reply this is.</summary>
        private static Documento Guardado(string respuesta)
        {
            // Throws if the reply is not JSON or lacks resultado.cufe, so only successful sends
            // can be passed here.
            string cufe = (string)JObject.Parse(respuesta)["resultado"]["cufe"];
            // Single also proves the service stored that cufe exactly once.
            return Instancia.Documentos.Single(d => d.Cufe == cufe);
        }

        /// <summary>The document's own part of the JSON: factura, nota_credito or nota_debito.</summary>
        private static string Clase(string metodo)
        {
            // Prefix match: nota_creditods maps to nota_credito, and documento_soporte_adquisicion
            // falls through to factura.
            return metodo.StartsWith("nota_debito") ? "nota_debito" : metodo.StartsWith("nota_credito") ? "nota_credito" : "factura";
        }

        /// <summary>Every sender, each with its sample: the method's name and the file's.</summary>
        public static readonly TheoryData<string, string> Remitentes = new TheoryData<string, string>
        {
            { "factura_nacionalvp", "factura_nacionalvp_21" },
            { "factura_nacionalvp", "factura_nacionalvp_19" },
            { "factura_exportacionvp", "factura_exportacionvp" },
            { "factura_mandatovp", "factura_mandatovp" },
            { "factura_contingenciavp", "factura_contingenciavp" },
            { "documento_soporte_adquisicion", "documento_soporte_adquisicion" },
            { "nota_creditovp", "nota_creditovp" },
            { "nota_creditods", "nota_creditods" },
            { "nota_credito", "nota_credito" },
            { "nota_debitovp", "nota_debitovp" }
        };

        [Theory]
        [MemberData(nameof(Remitentes))]
        public void Sender_DeliversTheDocumentWithItsValuesAndNotes(string metodo, string archivo)
        {
            var entrada = Entrada(archivo);
            string clase = Clase(metodo);
            string numero = Numero();
            // Only the first notas line counts; the same value is used to build the expected note
            // below.
            string notas = entrada.First(e => e.Key == "notas").Value;
            // One more note whose name holds "valor", in the sample's own layout.
            notas += notas.EndsWith("|;") ? "valor_letras:Son cien pesos|;" : "valor_letras:Son cien pesos;";
            // The extra pair is sent in place of the sample's notes, so the stored note must
            // include it.
            string respuesta = EnviarNumero(metodo, archivo, numero, (nombre, valor) => nombre == "notas" ? notas : valor);

            Assert.Equal("0", Codigo(respuesta));
            JToken enviado = Guardado(respuesta).Data;
            // The header id key is named after the document's class, such as id_nota_debito, and
            // must carry the number EnviarNumero stamped in.
            Assert.Equal(numero, (string)enviado["encabezado"]["id_" + clase]);
            string encabezado = entrada.First(e => e.Key == "encabezado").Value;
            // The capture stops at the next pipe, so it holds just that field's value.
            Assert.Equal(Regex.Match(encabezado, "fecha=([^|]*)").Groups[1].Value, (string)enviado["encabezado"]["fecha"]);
            string adquiriente = entrada.First(e => e.Key == "informacion_adquiriente").Value;
            // The leading start-or-pipe anchor keeps a key such as tipo_identificacion from
            // matching, which is why the value is in group 2.
            Assert.Equal(Regex.Match(adquiriente, "(^|\\|)identificacion=([^|]*)").Groups[2].Value, (string)enviado["informacion_adquiriente"]["identificacion"]);
            // The total may sit in any argument, so every value is searched as one text; the
            // capture stops at a pipe or semicolon.
            string texto = string.Join("\n", entrada.Select(e => e.Value));
            Assert.Equal(Regex.Match(texto, "total_" + clase + "=([^|;]*)").Groups[1].Value, (string)enviado["valor_" + clase]["total_" + clase]);

            Assert.Equal(Nota(notas), (string)enviado["encabezado"]["nota"][0]);
        }

        /// <summary>The one note that the senders build from every record's pairs.</summary>
        private static string Nota(string notas)
        {
            // Records split on semicolons and pairs on pipes, dropping empty pieces, so a trailing
            // pipe or semicolon adds nothing. Only the text before the second colon of a pair is
            // kept, and both escape spellings are turned back into a semicolon.
            var pares = notas.Split(';').Where(n => n != "").SelectMany(n => n.Split('|')).Where(x => x != "")
                .Select(x => x.Split(':')).Select(x => "'" + x[0] + "':'" + x[1].Replace("<pyc>", ";").Replace("<puntoycoma>", ";") + "'");
            // Every record's pairs go into one object. For example, "titulo:Obs|texto:Mora|;"
            // gives {'titulo':'Obs','texto':'Mora'}.
            return "{" + string.Join(",", pares) + "}";
        }

        [Theory]
        [MemberData(nameof(Remitentes))]
        public void Sender_AnEmptyNoteRecordAddsNothing(string metodo, string archivo)
        {
            string notas = Entrada(archivo).First(e => e.Key == "notas").Value;
            // A leading semicolon puts an empty record first, yet the expected note stays the one
            // built from the unchanged notes.
            string respuesta = EnviarNumero(metodo, archivo, Numero(), (nombre, valor) => nombre == "notas" ? ";" + notas : valor);
            Assert.Equal("0", Codigo(respuesta));
            Assert.Equal(Nota(notas), (string)Guardado(respuesta).Data["encabezado"]["nota"][0]);
        }

        [Theory]
        [InlineData("factura_nacionalvp", "factura_nacionalvp_21", "retenciones_detalle")]
        [InlineData("factura_nacionalvp", "factura_nacionalvp_19", "retenciones_detalle")]
        [InlineData("factura_exportacionvp", "factura_exportacionvp", "retenciones_detalle")]
        [InlineData("factura_mandatovp", "factura_mandatovp", "retenciones_detalle")]
        [InlineData("factura_contingenciavp", "factura_contingenciavp", "retenciones_detalle")]
        [InlineData("documento_soporte_adquisicion", "documento_soporte_adquisicion", "retenciones_detalle")]
        [InlineData("nota_creditovp", "nota_creditovp", "retenciones_detalle")]
        [InlineData("nota_creditovp", "nota_creditovp", "impuestos_detalle")]
        [InlineData("nota_creditods", "nota_creditods", "retenciones_detalle")]
        [InlineData("nota_creditods", "nota_creditods", "impuestos_detalle")]
        [InlineData("nota_credito", "nota_credito", "impuestos_detalle")]
        [InlineData("nota_debitovp", "nota_debitovp", "retenciones_detalle")]
        public void Sender_ALineWithoutAGroupOfItsOwnGetsNone(string metodo, string archivo, string bloque)
        {
            // The samples have two detail lines; only the first keeps its group.
            string respuesta = EnviarNumero(metodo, archivo, Numero(), (nombre, valor) => nombre == bloque ? valor.Substring(0, valor.IndexOf(';')) : valor);
            // The block argument is cut at its first semicolon, which throws if the sample's block
            // holds none.
            Assert.Equal("0", Codigo(respuesta));
            // Both detail lines must still arrive, so dropping a group does not drop a line.
            JToken lineas = Guardado(respuesta).Data["detalle_factura"];
            Assert.Equal(2, lineas.Count());
            if (bloque == "retenciones_detalle")
            {
                // Withholdings arrive as a list, empty when a line has none; tax details arrive as
                // an object whose valor_impuesto is then absent.
                Assert.NotEmpty(lineas[0][bloque]);
                Assert.Empty(lineas[1][bloque]);
            }
            else
            {
                Assert.NotNull((string)lineas[0][bloque]["valor_impuesto"]);
                Assert.Null((string)lineas[1][bloque]["valor_impuesto"]);
            }
        }

        [Theory]
        [InlineData("factura_nacionalvp", "factura_nacionalvp_21")]
        [InlineData("factura_nacionalvp", "factura_nacionalvp_19")]
        [InlineData("factura_mandatovp", "factura_mandatovp")]
        [InlineData("factura_contingenciavp", "factura_contingenciavp")]
        [InlineData("documento_soporte_adquisicion", "documento_soporte_adquisicion")]
        [InlineData("nota_creditovp", "nota_creditovp")]
        [InlineData("nota_creditods", "nota_creditods")]
        [InlineData("nota_debitovp", "nota_debitovp")]
        public void Sender_WithATestSetClosesItsForm(string metodo, string archivo)
        {
            // Any non-empty test set id should make the sender answer with code 28.
            string respuesta = EnviarNumero(metodo, archivo, Numero(), (nombre, valor) => nombre == "testid" ? "set-pruebas-1" : valor);
            Assert.Equal("28", Codigo(respuesta));
            // Cuerpo and Cierre come from EnServicio; this checks how the last request body
            // received by the service ends.
            Assert.EndsWith(Cierre, Instancia.Cuerpo);
        }

        [Theory]
        [InlineData("factura_nacionalvp", "factura_nacionalvp_21")]
        [InlineData("factura_exportacionvp", "factura_exportacionvp")]
        [InlineData("factura_mandatovp", "factura_mandatovp")]
        [InlineData("nota_creditods", "nota_creditods")]
        [InlineData("nota_debitovp", "nota_debitovp")]
        public void Sender_AnAnswerThatIsNotJsonIsReturnedAndMarksNothing(string metodo, string archivo)
        {
            // Pasarela answers with PaginaError, which is not JSON.
            string respuesta = EnviarNumero(metodo, archivo, Numero(), (nombre, valor) => nombre == "urlp" ? Pasarela : valor);
            // The page must come back unchanged rather than be wrapped or parsed.
            Assert.Equal(PaginaError, respuesta);
            // A reply that cannot be read leaves no Error_* marker, so a later send of the same
            // number is not blocked.
            Assert.Empty(Directory.GetFiles(ruta, "Error_*", SearchOption.AllDirectories));
        }

        [Fact]
        public void NotaCredito_ANonNumericVersionIsLeftAtItsDefault()
        {
            // Only the exact text "version=6|" is changed, so the sample's generalidades must hold
            // it for this test to mean anything.
            string respuesta = EnviarNumero("nota_credito", "nota_credito", Numero(), (nombre, valor) =>
                nombre == "generalidades" ? valor.Replace("version=6|", "version=seis|") : valor);
            Assert.Equal("0", Codigo(respuesta));
            // Root is used because generalidades sits at the top level of the stored JSON.
            Assert.Equal(0, (int)Guardado(respuesta).Data.Root["generalidades"]["version"]);
        }

        private static string Codigo(string respuesta)
        {
            return (string)JObject.Parse(respuesta)["codigo_error"];
        }

        /// <summary>The family's sample with a number of its own; cambio changes any argument.</summary>
        private string EnviarNumero(string metodo, string archivo, string numero, Func<string, string, string> cambio = null)
        {
            string clase = Clase(metodo);
            // The number is stamped before cambio runs, so a test's own change sees, and may still
            // override, the new id.
            return Enviar(metodo, Entrada(archivo), (nombre, valor) =>
            {
                if (nombre == "encabezado")
                    valor = Regex.Replace(valor, "(id_" + clase + ")=[^|]*", "${1}=" + numero);
                return cambio == null ? valor : cambio(nombre, valor);
            });
        }

        [Theory]
        [InlineData("factura_nacionalvp", "factura_nacionalvp_21")]
        [InlineData("nota_creditovp", "nota_creditovp")]
        [InlineData("nota_debitovp", "nota_debitovp")]
        public void Marker_EmptyRutaSendsNothing(string metodo, string archivo)
        {
            // Envios is the service's running count of requests received; an unchanged count
            // proves nothing was sent.
            int envios = Instancia.Envios;
            // An empty folder argument must stop the sender with code 5 before any request is
            // made.
            string respuesta = EnviarNumero(metodo, archivo, Numero(), (nombre, valor) => nombre == "ruta" ? "" : valor);
            Assert.Equal("5", Codigo(respuesta));
            Assert.Equal(envios, Instancia.Envios);
        }

        [Theory]
        [InlineData("factura_nacionalvp", "factura_nacionalvp_21")]
        [InlineData("nota_creditovp", "nota_creditovp")]
        [InlineData("nota_debitovp", "nota_debitovp")]
        public void Marker_WaitingForTheTestSetHoldsTheDocumentToday(string metodo, string archivo)
        {
            string numero = Numero();
            Func<string, string, string> conSet = (nombre, valor) => nombre == "testid" ? "set-pruebas-1" : valor;
            string respuesta = EnviarNumero(metodo, archivo, numero, conSet);
            // desrespfac turns the JSON reply into pipe-separated key=value text, starting with
            // the code and then the transaction.
            Assert.StartsWith("codigo_error=28|transaccion=", p.desrespfac(respuesta));
            // Waiting for the test set leaves exactly one Error_8_* marker in the folder.
            Assert.Single(Directory.GetFiles(ruta, "Error_8_*", SearchOption.AllDirectories));

            int envios = Instancia.Envios;
            // The same number sent again is answered with code 8 from the marker, and no request
            // is made.
            Assert.Equal("8", Codigo(EnviarNumero(metodo, archivo, numero, conSet)));
            Assert.Equal(envios, Instancia.Envios);
        }

        [Theory]
        [InlineData("factura_nacionalvp", "factura_nacionalvp_21")]
        [InlineData("nota_creditovp", "nota_creditovp")]
        [InlineData("nota_creditods", "nota_creditods")]
        [InlineData("nota_debitovp", "nota_debitovp")]
        public void Marker_ProcessedBeforeIsNotSentAgain(string metodo, string archivo)
        {
            string numero = Numero();
            Assert.Equal("0", Codigo(EnviarNumero(metodo, archivo, numero)));
            // The stand-in answers "Documento procesado anteriormente" to the same number.
            Assert.Equal("1", Codigo(EnviarNumero(metodo, archivo, numero)));
            Assert.Single(Directory.GetFiles(ruta, "Error_01_*", SearchOption.AllDirectories));

            int envios = Instancia.Envios;
            // The third send is answered with code 1 from the marker alone.
            Assert.Equal("1", Codigo(EnviarNumero(metodo, archivo, numero)));
            Assert.Equal(envios, Instancia.Envios);
        }

        [Theory]
        [InlineData("factura_nacionalvp", "factura_nacionalvp_21")]
        [InlineData("nota_creditovp", "nota_creditovp")]
        [InlineData("nota_debitovp", "nota_debitovp")]
        public void Marker_SixFailuresStopTheDocument(string metodo, string archivo)
        {
            string numero = Numero();
            Func<string, string, string> tokenMalo = (nombre, valor) => nombre == "token" ? "no-valido" : valor;
            // The token is rejected each time; the first five failures return code 11.
            for (int i = 1; i <= 5; i++)
                Assert.Equal("11", Codigo(EnviarNumero(metodo, archivo, numero, tokenMalo)));
            // The sixth failure on the same number returns 99 instead.
            Assert.Equal("99", Codigo(EnviarNumero(metodo, archivo, numero, tokenMalo)));

            int envios = Instancia.Envios;
            // After that, even a valid token is refused with 99 and no request is made.
            Assert.Equal("99", Codigo(EnviarNumero(metodo, archivo, numero)));
            Assert.Equal(envios, Instancia.Envios);
        }

        [Theory]
        [InlineData("factura_nacionalvp", "factura_nacionalvp_21")]
        [InlineData("factura_exportacionvp", "factura_exportacionvp")]
        public void Marker_PrefijoNAMeansNoPrefix(string metodo, string archivo)
        {
            string numero = Numero();
            Func<string, string, string> sinPrefijo = (nombre, valor) =>
                nombre == "testid" ? "set-pruebas-1" : nombre == "encabezado" ? Regex.Replace(valor, "prefijo=[^|]*", "prefijo=N/A") : valor;
            string respuesta = EnviarNumero(metodo, archivo, numero, sinPrefijo);
            Assert.Equal("28", Codigo(respuesta));
            // Prefix N/A is stored as an empty prefix.
            Assert.Equal("", (string)Guardado(respuesta).Data["encabezado"]["prefijo"]);
            // The marker name then holds only the number, and both senders here use Factura in it.
            Assert.Equal("Error_8_Factura_" + numero + ".txt", Path.GetFileName(Directory.GetFiles(ruta, "Error_8_*", SearchOption.AllDirectories).Single()));
            // The marker is found again under that unprefixed name, so the resend is held.
            Assert.Equal("8", Codigo(EnviarNumero(metodo, archivo, numero, sinPrefijo)));
        }

        [Fact]
        public void Exportacion_BuyerWithoutIdentificationGoesAsZero()
        {
            string respuesta = EnviarNumero("factura_exportacionvp", "factura_exportacionvp", Numero(), (nombre, valor) =>
                nombre == "informacion_adquiriente" ? Regex.Replace(valor, "(^|\\|)identificacion=[^|]*", "$1identificacion=N/A") : valor);
            JToken adquiriente = Guardado(respuesta).Data["informacion_adquiriente"];
            Assert.Equal("0", (string)adquiriente["identificacion"]);
            // Only the identification goes as zero; its type still arrives as a non-zero value.
            Assert.NotEqual(0, (int)adquiriente["tipo_identificacion"]);
        }

        [Fact]
        public void NotaDebito_ReadsANoteRecordEndingInPipe()
        {
            string respuesta = EnviarNumero("nota_debitovp", "nota_debitovp", Numero(), (nombre, valor) =>
                nombre == "notas" ? "titulo:Observaciones|texto:Intereses por mora|;" : valor);
            // The trailing pipe and semicolon add no empty pairs to the note.
            Assert.Equal("{'titulo':'Observaciones','texto':'Intereses por mora'}", (string)Guardado(respuesta).Data["encabezado"]["nota"][0]);
        }

        [Fact]
        public void Version_ComesFromTheDllInRuta()
        {
            string dll = typeof(Program).Assembly.Location;
            // A copy of the assembly that holds Program is placed in the folder under the name
            // belritro.dll.
            File.Copy(dll, Path.Combine(ruta, "belritro.dll"));
            string version = FileVersionInfo.GetVersionInfo(dll).FileVersion.Replace(".", "");
            string respuesta = EnviarNumero("factura_nacionalvp", "factura_nacionalvp_21", Numero());
            Assert.Equal(version, (string)Guardado(respuesta).Data.Root["generalidades"]["version"]);
        }
    }
}
