/*
 * Checks the Program methods that run without any web service: the CUFE hash, QR images, PDF
 * stamping, amounts in words, key encryption and the small file helpers. Each test gets a new
 * Program and its own temporary directory, since xUnit builds a fresh class instance per test. QR
 * output is read back with ZXing. PDF output is built from a one-page iTextSharp document and read
 * back with PdfPig. Key and text helpers are checked by writing a file and reading it back through
 * the matching method.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using belritro;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PdfDocument = UglyToad.PdfPig.PdfDocument;
using Xunit;
using ZXing;

namespace belritro.Tests
{
    /// <summary>
    /// The jobs that need no service: CUFE hash, QR image, PDF stamping, amount in words, key
    /// encryption and the small file helpers.
    /// </summary>
    public class LocalTests
    {
        /// <summary>
        /// One Program per test instance. None of the local methods need a token or URL.
        /// </summary>
        private readonly Program p = new Program();
        /// <summary>
        /// A unique folder under the temp path, created as the field is set, so files from tests in
        /// the same run never share a path.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "belritro-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// Pipe-separated name=value pairs fed to qr. The expected QR text in
        /// Qr_WritesAPngHoldingTheKnownFields keeps every pair except Otro=no, each as "name:
        /// value" on its own line.
        /// </summary>
        private const string CamposQr = "NumFac=SETP990000001|FecFac=2024-05-01|NitFac=900123456|DocAdq=800199436|valor_factura=119000.00|ValIva=19000.00|ValOtroIm=0.00|valor_facturaIm=119000.00|CUFE=d064e03b2c9cd86a5c6|Otro=no";

        /// <summary>
        /// Each tipo hashes its own field set: tipo 1 has HorFac and ValImp, tipo 3 has ValPag with
        /// no hour, and tipo 4 uses the credit-note fields NumCr, FecCr and ValCr. The expected
        /// values are 40 lowercase hex characters, the length of a SHA-1 digest.
        /// </summary>
        [Theory]
        [InlineData("1", "NumFac=SETP990000001|FecFac=2024-05-01|HorFac=10:00:00|valor_factura=100000.00|ValImp1=19000.00|ValImp2=0.00|ValImp3=0.00|ValImp=119000.00|NitOFE=900123456|TipAdq=31|NumAdq=800199436|ClTec=fc8eac42", "d064e03b2c9cd86a5c62328284985680114c3b0d")]
        [InlineData("3", "NumFac=SETP990000001|FecFac=2024-05-01|valor_factura=100000.00|ValImp1=19000.00|ValImp2=0.00|ValImp3=0.00|ValPag=119000.00|NitOFE=900123456|TipAdq=31|NumAdq=800199436|ClTec=fc8eac42", "1aff537fbdbeb42bfcc3ff1853d421305598ed13")]
        [InlineData("4", "NumCr=NC5|FecCr=2024-05-02|ValCr=50000.00|ValImp1=9500.00|ValImp2=0.00|ValImp3=0.00|ValPag=59500|NitOFE=900123456|TipAdq=31|NumAdq=800199436|ClTec=fc8eac42", "df2a58c64fa854862e95fe2edb6e03da0f5439fc")]
        public void Cufe_HashesTheFieldsOfEachTipo(string tipo, string valores, string sha1)
        {
            Assert.Equal(sha1, p.cufe(tipo, valores));
            // convsha1 is checked on its own against the SHA-1 of "abc", written as lowercase hex.
            // This separates a hashing fault from a field-joining fault in cufe.
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", p.convsha1("abc"));
        }

        [Fact]
        public void Qr_WritesAPngHoldingTheKnownFields()
        {
            string archivo = Path.Combine(dir, "qr.png");
            // A tp of 0 asks qr for a PNG. Qr_WritesAJpegForAnyOtherTp covers every other value.
            p.qr(CamposQr, archivo, 0);

            string texto;
            // The decoded symbol is copied onto a white canvas 40 px wider and taller, drawn at
            // (20, 20). This leaves a 20-pixel white border on every side for the barcode reader
            // to find the symbol's edge.
            using (var png = new Bitmap(archivo))
            using (var conMargen = new Bitmap(png.Width + 40, png.Height + 40))
            {
                using (var g = Graphics.FromImage(conMargen))
                {
                    g.Clear(Color.White);
                    g.DrawImage(png, 20, 20, png.Width, png.Height);
                }
                texto = new BarcodeReader().Decode(conMargen).Text;
            }
            string nl = Environment.NewLine;
            // The field order is kept as given, Otro is dropped, and even the last line ends with
            // Environment.NewLine. On Linux that is "\n".
            Assert.Equal("NumFac: SETP990000001" + nl + "FecFac: 2024-05-01" + nl + "NitFac: 900123456" + nl + "DocAdq: 800199436" + nl + "valor_factura: 119000.00" + nl + "ValIva: 19000.00" + nl + "ValOtroIm: 0.00" + nl + "valor_facturaIm: 119000.00" + nl + "CUFE: d064e03b2c9cd86a5c6" + nl, texto);
        }

        [Fact]
        public void Qr_WritesAJpegForAnyOtherTp()
        {
            string archivo = Path.Combine(dir, "qr.jpg");
            p.qr(CamposQr, archivo, 1);
            byte[] bytes = File.ReadAllBytes(archivo);
            // Any tp other than 0 must give a JPEG, so the test checks for the two bytes every
            // JPEG file starts with.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.Take(2).ToArray());
        }

        /// <summary>
        /// Writes a one-page Letter PDF holding the text "FACTURA ORIGINAL" to entrada.pdf.
        /// doc.Close runs inside the using block so the PDF is complete before the stream closes.
        /// </summary>
        private string PdfOriginal()
        {
            string entrada = Path.Combine(dir, "entrada.pdf");
            using (var fs = new FileStream(entrada, FileMode.Create))
            {
                var doc = new Document(PageSize.Letter);
                PdfWriter.GetInstance(doc, fs);
                doc.Open();
                doc.Add(new Paragraph("FACTURA ORIGINAL"));
                doc.Close();
            }
            return entrada;
        }

        /// <summary>
        /// Calls the C library's symlink directly, so this helper works only on a Unix-like system.
        /// </summary>
        [DllImport("libc")]
        private static extern int symlink(string destino, string enlace);

        private static void FuenteDeWindows(string nombre)
        {
            // writepdf opens c:\windows\fonts\<name>. Under MONO_IOMAP=all Mono opens it at
            // c:/windows/fonts/<name> in the working directory, while the File.Exists check that
            // iTextSharp makes first takes the name as it stands: a link of that name points there.
            string fuente = Path.GetFullPath(Path.Combine("c:", "windows", "fonts", nombre));
            Directory.CreateDirectory(Path.GetDirectoryName(fuente));
            // Copies DejaVu Sans under the Windows font name writepdf expects, so any TrueType
            // font works there. The source path is the usual Debian location.
            File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", fuente, true);
            // On Linux the backslashes do not separate folders, so this creates one file whose
            // name is the whole literal Windows path, inside the working directory.
            symlink(fuente, Path.Combine(Directory.GetCurrentDirectory(), @"c:\windows\fonts\" + nombre));
        }

        [Fact]
        public void Writepdf_StampsTextAndImageOverTheOriginalPage()
        {
            string imagen = Path.Combine(dir, "qr.png");
            p.qr(CamposQr, imagen, 0);
            p.cargarfont();
            FuenteDeWindows("arial.ttf");
            string salida = Path.Combine(dir, "salida.pdf");

            // The text holds two pieces split on '|', and each of the next five arguments holds
            // two '|'-separated values, one for each piece. The image path, "400", "600" and 1
            // follow. The assertions expect the original text, both stamped pieces and exactly one
            // image on page 1.
            p.writepdf(PdfOriginal(), salida, "CUFE: d064e03b|Total 119000", "4|4", "0|0", "100|100", "700|680", "10|12", imagen, "400", "600", 1);

            using (var pdf = PdfDocument.Open(salida))
            {
                var pagina = pdf.GetPage(1);
                Assert.Contains("FACTURA ORIGINAL", pagina.Text);
                Assert.Contains("CUFE: d064e03b", pagina.Text);
                Assert.Contains("Total 119000", pagina.Text);
                Assert.Single(pagina.GetImages());
            }
        }

        [Fact]
        public void Writepdf_ImagesOnlyKeepsTheOriginalPage()
        {
            string imagen = Path.Combine(dir, "qr.png");
            p.qr(CamposQr, imagen, 0);
            string salida = Path.Combine(dir, "salida.pdf");

            // "N/A" with empty per-piece lists adds no text. Only the image is stamped, so this
            // case needs neither cargarfont nor the linked font.
            p.writepdf(PdfOriginal(), salida, "N/A", "", "", "", "", "", imagen, "400", "600", 1);

            using (var pdf = PdfDocument.Open(salida))
            {
                var pagina = pdf.GetPage(1);
                Assert.Contains("FACTURA ORIGINAL", pagina.Text);
                Assert.Single(pagina.GetImages());
            }
        }

        [Fact]
        public void Montoletra_SpellsTheAmountWithItsCents()
        {
            // The integer part is spelled in lowercase Spanish, then "con" and the cents as two
            // digits over 100. For example, 1000000m gives "un millón con 00/100".
            Assert.Equal("mil doscientos treinta y cuatro con 56/100", p.montoletra(1234.56m));
            Assert.Equal("un millón con 00/100", p.montoletra(1000000m));
        }

        [Fact]
        public void Key_IsEncryptedKeptInAFileAndReadBack()
        {
            // The ciphertext only has to differ from the plain key. The real check is the round
            // trip through the file on the next lines.
            string cifrada = p.EncryptKey("Clave$ecreta1");
            Assert.NotEqual("Clave$ecreta1", cifrada);
            string archivo = Path.Combine(dir, "key.txt");
            // Wfilekey answers "Archivo Creado" on success. Trim removes any whitespace around the
            // read text before DecryptKey sees it.
            Assert.Equal("Archivo Creado", p.Wfilekey(archivo, cifrada));
            Assert.Equal("Clave$ecreta1", p.DecryptKey(p.rfilekey(archivo).Trim()));
        }

        [Fact]
        public void KeyFiles_AnswerEmptyWhenThePathFails()
        {
            // Both helpers answer "" instead of throwing: one for a file that does not exist, one
            // for a folder that does not exist.
            Assert.Equal("", p.rfilekey(Path.Combine(dir, "no_existe.txt")));
            Assert.Equal("", p.Wfilekey(Path.Combine(dir, "no", "existe.txt"), "x"));
        }

        [Fact]
        public void Recibe_WritesTheTextAndBase64ReadsItBack()
        {
            string archivo = Path.Combine(dir, "recibido.txt");
            // recibe writes the text to the file and returns the same text. base64 must then give
            // the UTF-8 bytes of that file in Base64.
            Assert.Equal("factura 1", p.recibe("factura 1", archivo));
            Assert.Equal(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("factura 1")), p.base64(archivo));
        }

        [Fact]
        public void MsgError_MapsKnownAndUnknownCodes()
        {
            // MsgError reads codigo_error from the JSON and turns it into
            // codigo|mensaje|descripcion. Codes it does not map, such as 77, come back as code
            // 999.
            Assert.Equal("codigo=11|mensaje=Token|descripcion=Token no esta asociado al documento del obligado SOFE.", p.MsgError("{\"codigo_error\":\"11\"}"));
            Assert.Equal("codigo=404|mensaje=Not found|descripcion=La URI especificada es desconocida para el servicio REST.", p.MsgError("{\"codigo_error\":\"404\"}"));
            Assert.Equal("codigo=999|mensaje=Error no configurado|descripcion=Error no establecido en el Api Rest.", p.MsgError("{\"codigo_error\":\"77\"}"));
        }
    }
}
