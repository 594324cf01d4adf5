// Stand-in for the e-invoicing REST service that belritro.dll talks to, which cannot be reached
// from here (../shared/servicio.md says what it answers). A small HTTP server on 127.0.0.1 that
// answers only the calls the library makes, with the fields the library reads, each answer
// computed from the request and from what it holds: datos.json (taxpayers, ranges, catalogues)
// and, in memory, the tokens it issued, the documents it received, their events and the
// commercial clients registered. It builds no UBL XML, signs nothing and asks no tax authority.
// Run it with `mono Servicio.exe PORT`; the tests start a Servidor in-process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Humanizer;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;

namespace Servicio
{
    public class Servidor : IDisposable
    {
        private readonly HttpListener escucha = new HttpListener();
        private readonly JObject datos;
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        private readonly List<Documento> documentos = new List<Documento>();
        private readonly List<Dictionary<string, string>> clientes = new List<Dictionary<string, string>>();
        private int transacciones;
        private int eventos;

        public string Url { get; private set; }

        /// <summary>How many documents were posted to it, refused ones included.</summary>
        public int Envios { get; private set; }

        /// <summary>The body of the last request, as it was sent.</summary>
        public string Cuerpo { get; private set; }

        /// <summary>The documents it stored, each with the JSON it was sent.</summary>
        public IEnumerable<Documento> Documentos
        {
            get { return documentos; }
        }

        public Servidor(int puerto)
        {
            datos = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "datos.json")));
            Url = "http://127.0.0.1:" + puerto;
            escucha.Prefixes.Add(Url + "/");
            escucha.Start();
            new Thread(Atender) { IsBackground = true }.Start();
        }

        public static int PuertoLibre()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return puerto;
        }

        public static void Main(string[] args)
        {
            using (var servidor = new Servidor(int.Parse(args[0])))
            {
                Console.WriteLine("Servicio en " + servidor.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            escucha.Close();
        }

        private void Atender()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = escucha.GetContext(); }
                catch (Exception) { return; }
                byte[] salida;
                c.Response.ContentType = "application/json";
                try
                {
                    string cuerpo = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    Cuerpo = cuerpo;
                    string base_url = "http://" + c.Request.Url.Authority;
                    object r = Responder(c.Request.HttpMethod, c.Request.Url.AbsolutePath, Campos(cuerpo), Token(c.Request.Headers["authorization"]), c.Request.RemoteEndPoint.Address.ToString(), base_url);
                    if (r is byte[])
                    {
                        salida = (byte[])r;
                        c.Response.ContentType = "application/pdf";
                    }
                    else if (r == null)
                    {
                        salida = new byte[0];
                        c.Response.StatusCode = 404;
                    }
                    else
                    {
                        salida = Encoding.UTF8.GetBytes(((JToken)r).ToString(Formatting.None));
                    }
                }
                catch (Exception e)
                {
                    salida = Encoding.UTF8.GetBytes(Error("500", e.Message).ToString(Formatting.None));
                }
                c.Response.ContentLength64 = salida.Length;
                c.Response.OutputStream.Write(salida, 0, salida.Length);
                c.Response.Close();
            }
        }

        /// <summary>
        /// The library's hand-built multipart forms: the first line is the delimiter, lines may end
        /// in "\r\n" or "\n", a part may end with "--" and no closing boundary, and values may
        /// carry a trailing newline.
        /// </summary>
        private static Dictionary<string, string> Campos(string cuerpo)
        {
            var campos = new Dictionary<string, string>();
            cuerpo = cuerpo.Replace("\r\n", "\n");
            int fin = cuerpo.IndexOf("\n");
            if (!cuerpo.StartsWith("--") || fin < 0)
                return campos;
            foreach (string parte in cuerpo.Split(new[] { cuerpo.Substring(0, fin) }, StringSplitOptions.None))
            {
                int cabecera = parte.IndexOf("\n\n");
                if (cabecera < 0)
                    continue;
                Match nombre = Regex.Match(parte.Substring(0, cabecera), "name=\"([^\"]*)\"");
                if (!nombre.Success)
                    continue;
                string valor = parte.Substring(cabecera + 2);
                if (valor.EndsWith("\n--"))
                    valor = valor.Substring(0, valor.Length - 2);
                campos[nombre.Groups[1].Value] = valor.Trim();
            }
            return campos;
        }

        /// <summary>The bearer token, "" for an empty one, null when no header was sent.</summary>
        private static string Token(string cabecera)
        {
            if (cabecera == null)
                return null;
            string t = cabecera.Trim();
            return t.StartsWith("Bearer") ? t.Substring(6).Trim() : t;
        }

        private static string Campo(Dictionary<string, string> campos, string nombre)
        {
            string valor;
            return campos.TryGetValue(nombre, out valor) ? valor : "";
        }

        private static JObject Error(string codigo, string descripcion)
        {
            return new JObject { ["codigo_error"] = codigo, ["descripcion_error"] = descripcion };
        }

        private static JObject Ok(JToken resultado)
        {
            return new JObject { ["codigo_error"] = "0", ["descripcion_error"] = "", ["resultado"] = resultado };
        }

        /// <summary>
        /// null when the token may act for documento (any issued token when documento is null);
        /// placeholders and calls without a token are not checked.
        /// </summary>
        private JObject Autorizar(string token, string documento)
        {
            if (token == null || token == "<ACCESS_TOKEN>" || token == "YOUR_API_TOKEN" || token == "YOUR_ACCESS_TOKEN")
                return null;
            string dueno;
            if (tokens.TryGetValue(token, out dueno) && (documento == null || dueno == documento))
                return null;
            return Error("11", "Token no esta asociado al documento del obligado");
        }

        private JObject Obligado(string documento)
        {
            return datos["obligados"].Cast<JObject>().FirstOrDefault(o => (string)o["documento"] == documento);
        }

        private object Responder(string metodo, string ruta, Dictionary<string, string> campos, string token, string ip, string base_url)
        {
            string obligado = Campo(campos, "documento_obligado");
            if (metodo == "GET")
            {
                if (ruta.StartsWith("/api/v1/persona_obligado/"))
                    return PersonaObligado(ruta.Substring("/api/v1/persona_obligado/".Length));
                Documento pdf = documentos.FirstOrDefault(d => ruta == "/documentos/" + d.Uniqid + ".pdf");
                return pdf == null ? null : Pdf(pdf);
            }
            if (ruta == "/api/token_obligado")
                return TokenObligado(obligado, Campo(campos, "usuario"), Campo(campos, "contrasena"));
            if (ruta == "/api/otros/consulta_correo_electronico")
                return CorreoAdquiriente(Campo(campos, "documento"), Campo(campos, "usuario"), Campo(campos, "contrasena"));
            if (ruta.TrimEnd('/') == "/ws/index.php/oportunidad")
                return ClienteCrm(Campo(campos, "identificacion_empresa"));
            if (ruta == "/api/parametros")
                return Parametro(Campo(campos, "tipo_parametro"), true);
            if (ruta.StartsWith("/api/parametros/"))
                return Parametro(ruta.Substring("/api/parametros/".Length), false);
            if (ruta == "/api/cron/generar_pdf")
                return GenerarPdf(Campo(campos, "uniqid"));
            if (campos.ContainsKey("cod_sector_industrial"))
                return ClienteComercial(campos);

            JObject error = Autorizar(token, campos.ContainsKey("documento_obligado") ? obligado : null);
            if (error != null)
                return error;
            if (ruta == "/api/v2/panel_obligado")
                return Panel(obligado);
            if (ruta == "/api/v1/rango_facturacion_obligado")
                return Rangos(obligado);
            if (ruta.EndsWith("/datos_obligado"))
                return DatosObligado(obligado);
            if (ruta == "/api/montoletras")
                return MontoLetras(Campo(campos, "numero"));
            if (ruta == "/api/v2/transacciones_emitidas_v2" || ruta == "/api/v2/transacciones_emitidas_v3")
            {
                JObject busqueda = campos.ContainsKey("opcion_busqueda") ? JObject.Parse(campos["opcion_busqueda"]) : new JObject();
                string numero = (string)busqueda["numero_documento"] ?? "";
                string prefijo = (string)busqueda["prefijo"] ?? "";
                return Ok(new JArray(documentos.Where(d => d.Obligado == obligado && (numero == "" || numero == d.Numero) && (prefijo == "" || prefijo == d.Prefijo)).Select(d => d.Registro())));
            }
            if (campos.ContainsKey("data"))
            {
                JObject data = JObject.Parse(campos["data"]);
                if (data["evento"] != null)
                    return Evento(obligado, data);
                return RecibirDocumento(obligado, data, campos.ContainsKey("testSetId"), ip, base_url);
            }
            if (campos.ContainsKey("lista_cufe"))
                return LectorCufe(campos["lista_cufe"]);
            if (campos.ContainsKey("cufe") && campos.ContainsKey("entorno"))
                return Historico(campos["cufe"]);
            if (campos.ContainsKey("offset"))
                return DocumentosEmitidos(obligado, campos);
            if (campos.ContainsKey("numero_documento"))
                return Cufe(obligado, campos["numero_documento"], Campo(campos, "prefijo"));
            return Error("404", "La URI especificada es desconocida para el servicio REST.");
        }

        private JObject TokenObligado(string documento, string usuario, string contrasena)
        {
            JObject o = Obligado(documento);
            if (o == null || (string)o["usuario"] != usuario || (string)o["contrasena"] != contrasena)
                return new JObject { ["cod_error"] = "401", ["descripcion_error"] = "Usuario o contraseña no válidos" };
            string token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            tokens[token] = documento;
            return new JObject { ["cod_error"] = "0", ["descripcion_error"] = "", ["resultado"] = new JObject { ["token"] = token } };
        }

        private JObject PersonaObligado(string documento)
        {
            JObject o = Obligado(documento);
            if (o == null)
                return new JObject { ["codigo_error"] = "404", ["descripcion_error"] = "Obligado no registrado", ["resultado"] = null };
            JToken basica = o["informacion_basica"];
            return Ok(new JObject
            {
                ["documento"] = documento,
                ["nombre"] = basica["primer_nombre"],
                ["apellido"] = basica["apellidos"],
                ["razon_social"] = basica["razon_social"],
                ["cant_trans_disponible"] = ((int)o["cupo"] - documentos.Count(d => d.Obligado == documento)).ToString()
            });
        }

        private JObject CorreoAdquiriente(string adquiriente, string usuario, string contrasena)
        {
            JObject o = datos["obligados"].Cast<JObject>().FirstOrDefault(x => (string)x["usuario"] == usuario && (string)x["contrasena"] == contrasena);
            if (o == null)
                return Error("401", "Usuario o contraseña no válidos");
            Documento d = documentos.LastOrDefault(x => x.Obligado == (string)o["documento"] && x.Adquiriente == adquiriente && x.Correo != "");
            if (d == null)
                return Error("404", "No hay correo para el adquiriente " + adquiriente);
            return Ok(new JObject { ["documento"] = adquiriente, ["correo_electronico"] = d.Correo });
        }

        private JObject ClienteComercial(Dictionary<string, string> campos)
        {
            if (Campo(campos, "identificacion") == "" || Campo(campos, "nombre") == "")
                return Error("400", "identificacion y nombre son obligatorios");
            var cliente = new Dictionary<string, string>(campos);
            cliente["codigo"] = (clientes.Count + 1).ToString();
            clientes.Add(cliente);
            return Ok(new JObject { ["codigo"] = cliente["codigo"] });
        }

        private JObject ClienteCrm(string identificacion)
        {
            Dictionary<string, string> c = clientes.LastOrDefault(x => x["identificacion"] == identificacion);
            if (c == null)
                return Error("404", "Cliente no encontrado");
            // resultado goes last and flat: the caller cuts the body after the first "}}".
            return Ok(new JObject
            {
                ["codigo"] = c["codigo"],
                ["nombre"] = c["nombre"],
                ["documento"] = c["identificacion"],
                ["direccion"] = Campo(c, "direccion"),
                ["telefono"] = Campo(c, "telefono"),
                ["correo_electronico"] = Campo(c, "correo_electronico"),
                ["n_usuario_comercial"] = Campo(c, "usuario"),
                ["cod_tipo_documento"] = Campo(c, "cod_tipo_documento"),
                ["cod_tipo_regimen"] = Campo(c, "cod_tipo_regimen"),
                ["cod_tipo_contribuyente"] = Campo(c, "cod_tipo_contribuyente")
            });
        }

        private JObject Parametro(string nombre, bool enLista)
        {
            JToken lista = datos["parametros"][nombre];
            if (lista == null)
                return Error("404", "Parametro no encontrado: " + nombre);
            if (enLista)
                return Ok(new JArray(new JObject { [nombre] = lista }));
            return Ok(nombre == "moneda" ? lista : new JObject { [nombre] = lista });
        }

        private JObject Panel(string obligado)
        {
            var propios = documentos.Where(d => d.Obligado == obligado).ToList();
            return Ok(new JObject
            {
                ["documento_obligado"] = obligado,
                ["documentos"] = propios.Count.ToString(),
                ["por_tipo"] = new JArray(propios.GroupBy(d => d.Tipo).Select(g => new JObject
                {
                    ["tipo_documento"] = g.Key,
                    ["cantidad"] = g.Count().ToString(),
                    ["valor_total"] = g.Sum(d => Decimal(d.Total)).ToString(CultureInfo.InvariantCulture)
                }))
            });
        }

        private JObject Rangos(string obligado)
        {
            JObject o = Obligado(obligado);
            if (o == null)
                return Error("404", "Obligado no registrado");
            var rangos = new JArray();
            foreach (JObject r in o["rango_facturacion"])
            {
                var usados = new HashSet<string>(documentos.Where(d => d.Obligado == obligado && d.Prefijo == (string)r["prefijo"]).Select(d => d.Numero));
                long siguiente = long.Parse((string)r["rango_inicial"]);
                while (usados.Contains(siguiente.ToString()))
                    siguiente++;
                var rango = (JObject)r.DeepClone();
                rango["siguiente_numero"] = siguiente.ToString();
                rangos.Add(rango);
            }
            return Ok(rangos);
        }

        private JObject DatosObligado(string obligado)
        {
            JObject o = Obligado(obligado);
            if (o == null)
                return Error("404", "Obligado no registrado");
            return Ok(new JObject
            {
                ["RUT"] = o["RUT"],
                ["rango_facturacion"] = o["rango_facturacion"],
                ["informacion_basica"] = o["informacion_basica"],
                ["token"] = new JArray(tokens.Where(t => t.Value == obligado).Select(t => new JObject { ["token"] = t.Key }))
            });
        }

        private static decimal Decimal(string valor)
        {
            decimal d;
            return decimal.TryParse(valor, NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        private static string Letras(long n)
        {
            return n.ToWords(new CultureInfo("es"));
        }

        private static JObject MontoLetras(string numero)
        {
            decimal monto;
            if (!decimal.TryParse(numero, NumberStyles.Number, CultureInfo.InvariantCulture, out monto) || monto < 0)
                return Error("400", "numero no es un valor valido");
            long pesos = (long)Math.Truncate(monto);
            long centavos = (long)Math.Round((monto - pesos) * 100);
            string valor = Letras(pesos) + (pesos == 1 ? " peso" : " pesos") + (centavos > 0 ? " con " + Letras(centavos) + " centavos" : "");
            return Ok(new JObject { ["valor"] = valor });
        }

        private static string Sha384(string texto)
        {
            using (var sha = SHA384.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(texto)).Select(b => b.ToString("x2")));
        }

        private static JObject Falta(string propiedad, string descripcion)
        {
            return new JObject { ["propiedad"] = propiedad, ["descripcion"] = descripcion };
        }

        private JObject RecibirDocumento(string obligado, JObject data, bool setDePruebas, string ip, string base_url)
        {
            Envios++;
            var reloj = Stopwatch.StartNew();
            string clase = data["facturas"] != null ? "factura" : data["nota_credito"] != null ? "nota_credito" : "nota_debito";
            JToken d = data[clase == "factura" ? "facturas" : clase][0];
            JToken adquiriente = d["informacion_adquiriente"];
            JToken nombre = adquiriente?["nombre"];
            var doc = new Documento
            {
                Data = d,
                Obligado = obligado,
                Tipo = clase == "factura" ? "01" : clase == "nota_credito" ? "91" : "92",
                TipoElectronico = (string)(d["encabezado"]?["tipo_factura"] ?? d["encabezado"]?["tipo_" + clase]) ?? "",
                Numero = (string)d["encabezado"]?["id_" + clase] ?? "",
                Prefijo = (string)d["encabezado"]?["prefijo"] ?? "",
                Fecha = (string)d["encabezado"]?["fecha"] ?? "",
                Adquiriente = (string)adquiriente?["identificacion"] ?? "",
                AdquirienteNombre = ((string)nombre?["razon_social"] ?? "") != "" ? (string)nombre["razon_social"] : ((string)nombre?["primer_nombre"] + " " + (string)nombre?["apellido"]).Trim(),
                Correo = (string)adquiriente?["correo_electronico"] ?? "",
                Total = (string)d["valor_" + clase]?["total_" + clase] ?? "",
                Entorno = (int?)data["generalidades"]?["tipo_ambiente_dian"] == 1 ? "PRODUCCION" : "PRUEBAS",
                Recibido = DateTime.Now,
                Ip = ip,
                Base = base_url
            };
            var faltan = new JArray();
            if (doc.Numero == "")
                faltan.Add(Falta("encabezado.id_" + clase, "El numero del documento es obligatorio"));
            if (doc.Fecha == "")
                faltan.Add(Falta("encabezado.fecha", "La fecha del documento es obligatoria"));
            if (doc.Adquiriente == "")
                faltan.Add(Falta("informacion_adquiriente.identificacion", "La identificacion del adquiriente es obligatoria"));
            if (faltan.Count > 0)
                return new JObject { ["codigo_error"] = "400", ["descripcion_error"] = "Documento con errores de validacion", ["resultado"] = new JArray { faltan } };
            if (documentos.Any(x => x.Obligado == obligado && x.Tipo == doc.Tipo && x.Prefijo == doc.Prefijo && x.Numero == doc.Numero))
                return Error("409", "Documento procesado anteriormente");

            // The CUFE here is a SHA-384 of only the prefix, number, date, total and the two
            // identifications, so it will not match one built the way the tax authority's CUFE is
            // built, which also takes the issue time, the tax codes and values, a technical key
            // and the environment.
            doc.Cufe = Sha384(doc.Prefijo + doc.Numero + doc.Fecha + doc.Total + obligado + doc.Adquiriente);
            doc.Uniqid = Guid.NewGuid().ToString("N").Substring(0, 13);
            doc.Transaccion = (++transacciones).ToString();
            documentos.Add(doc);
            string qr;
            using (var generador = new QRCodeGenerator())
            using (QRCodeData datosQr = generador.CreateQrCode(doc.Base + "/documentos/" + doc.Uniqid + ".pdf", QRCodeGenerator.ECCLevel.M))
                qr = Convert.ToBase64String(new PngByteQRCode(datosQr).GetGraphic(4));
            doc.Milisegundos = reloj.ElapsedMilliseconds.ToString();
            return new JObject
            {
                ["codigo_error"] = setDePruebas ? "28" : "0",
                ["descripcion_error"] = setDePruebas ? "Documento en espera del set de pruebas" : "",
                ["transaccion"] = doc.Transaccion,
                ["resultado"] = new JObject
                {
                    ["cufe"] = doc.Cufe,
                    ["url_representacion_grafica"] = doc.Base + "/documentos/" + doc.Uniqid + ".pdf",
                    ["url_representacion_xml"] = doc.Base + "/documentos/" + doc.Uniqid + ".xml",
                    ["url_representacion_qr_svg"] = doc.Base + "/documentos/" + doc.Uniqid + ".svg",
                    ["qr_url_imagen_base_64"] = qr
                }
            };
        }

        private byte[] Pdf(Documento d)
        {
            var salida = new MemoryStream();
            var pdf = new Document(PageSize.Letter);
            PdfWriter.GetInstance(pdf, salida);
            pdf.Open();
            pdf.Add(new Paragraph(d.Tipo == "01" ? "Factura electronica de venta" : d.Tipo == "91" ? "Nota credito electronica" : "Nota debito electronica"));
            pdf.Add(new Paragraph("Numero: " + d.Prefijo + d.Numero));
            pdf.Add(new Paragraph("Fecha: " + d.Fecha));
            pdf.Add(new Paragraph("Adquiriente: " + d.AdquirienteNombre + " - " + d.Adquiriente));
            pdf.Add(new Paragraph("Total: " + d.Total));
            pdf.Add(new Paragraph("CUFE: " + d.Cufe, FontFactory.GetFont(FontFactory.HELVETICA, 7)));
            pdf.Close();
            return salida.ToArray();
        }

        private JObject GenerarPdf(string uniqid)
        {
            Documento d = documentos.FirstOrDefault(x => x.Uniqid == uniqid);
            if (d == null)
                return Error("404", "uniqid no encontrado");
            // The PDF itself is built when its url is fetched.
            return Ok(new JObject { ["url_representacion_pdf"] = d.Base + "/documentos/" + d.Uniqid + ".pdf" });
        }

        private JObject Cufe(string obligado, string numero, string prefijo)
        {
            Documento d = documentos.FirstOrDefault(x => x.Obligado == obligado && x.Numero == numero && x.Prefijo == prefijo);
            if (d == null)
                return Error("404", "Documento no encontrado");
            return Ok(new JObject { ["cufe"] = d.Cufe, ["uniqid"] = d.Uniqid, ["url_representacion_pdf"] = d.Base + "/documentos/" + d.Uniqid + ".pdf" });
        }

        private string Nombre(string documento)
        {
            JObject o = Obligado(documento);
            if (o != null)
                return (string)o["informacion_basica"]["razon_social"];
            Documento d = documentos.FirstOrDefault(x => x.Adquiriente == documento);
            return d == null ? "" : d.AdquirienteNombre;
        }

        private JObject Evento(string emisor, JObject data)
        {
            var reloj = Stopwatch.StartNew();
            string cufe = (string)data.SelectToken("evento[0].informacion_documento_referencia.cufe");
            JToken tipo_reclamo = data.SelectToken("evento[0].encabezado.tipo_reclamo");
            Documento d = documentos.FirstOrDefault(x => x.Cufe == cufe);
            var respuesta = new JObject
            {
                ["codigo_error"] = "404",
                ["descripcion_error"] = "El CUFE no corresponde a un documento recibido",
                ["tiempo_ejecucion"] = "",
                ["resultado"] = new JObject { ["cude"] = "", ["numero_evento"] = "", ["url_representacion_xml"] = "" },
                ["entorno"] = "",
                ["ErrorMessage_DIAN"] = "Documento no encontrado"
            };
            if (d != null)
            {
                // This stub records only two kinds of event: any request whose first event has no
                // tipo_reclamo becomes 030, acknowledgement of receipt, and any request that has
                // one becomes 031, claim. The tax authority's event list also has 032 to 034,
                // receipt of the goods and express or tacit acceptance, and none of these ever
                // comes out of this stub.
                var e = new EventoDocumento
                {
                    Numero = (++eventos).ToString(),
                    Codigo = tipo_reclamo == null ? "030" : "031",
                    Fecha = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    Emisor = emisor,
                    Receptor = d.Obligado
                };
                e.Descripcion = e.Codigo == "030" ? "Acuse de recibo de Factura Electronica de Venta" : "Reclamo de la Factura Electronica de Venta";
                e.Cude = Sha384(cufe + e.Codigo + emisor + e.Fecha);
                d.Eventos.Add(e);
                if (e.Codigo == "030")
                {
                    d.Acuse = "S";
                }
                else
                {
                    d.Estado = "R";
                    d.EstadoFecha = e.Fecha;
                    d.Causal = ((int)tipo_reclamo).ToString("00");
                    d.Observaciones = e.Descripcion;
                }
                respuesta["codigo_error"] = "0";
                respuesta["descripcion_error"] = "";
                respuesta["resultado"] = new JObject { ["cude"] = e.Cude, ["numero_evento"] = e.Numero, ["url_representacion_xml"] = d.Base + "/eventos/" + e.Cude + ".xml" };
                respuesta["entorno"] = d.Entorno;
                respuesta["ErrorMessage_DIAN"] = "";
            }
            respuesta["tiempo_ejecucion"] = reloj.ElapsedMilliseconds.ToString();
            return respuesta;
        }

        private JObject LectorCufe(string cufe)
        {
            Documento d = documentos.FirstOrDefault(x => x.Cufe == cufe);
            JObject r = d == null ? Error("404", "CUFE no registrado") : Error("0", "CUFE registrado: documento " + d.Prefijo + d.Numero + " de " + d.Obligado);
            r["tiempo_ejecucion"] = "0";
            return r;
        }

        private JObject Historico(string cufe)
        {
            Documento d = documentos.FirstOrDefault(x => x.Cufe == cufe);
            JObject r = d == null ? Error("404", "CUFE no registrado") : Error("0", "");
            r["tiempo_ejecucion"] = "0";
            r["transaccion"] = (++transacciones).ToString();
            r["resultado"] = new JArray(d == null ? new JObject[0] : d.Eventos.Select(e => new JObject
            {
                ["numero"] = e.Numero,
                ["codigo"] = e.Codigo,
                ["descripcion"] = e.Descripcion,
                ["fecha"] = e.Fecha,
                ["cude"] = e.Cude,
                ["emisor_nombre"] = Nombre(e.Emisor),
                ["emisor_identificacion"] = e.Emisor,
                ["receptor_nombre"] = Nombre(e.Receptor),
                ["receptor_identificacion"] = e.Receptor
            }));
            return r;
        }

        private JObject DocumentosEmitidos(string obligado, Dictionary<string, string> campos)
        {
            JObject busqueda = JObject.Parse(Campo(campos, "opcion_busqueda"));
            string desde = (string)busqueda["fecha_recepcion_desde"] ?? "";
            string hasta = (string)busqueda["fecha_recepcion_hasta"] ?? "";
            string numero = (string)busqueda["numero_documento"] ?? "";
            string uniqid = (string)busqueda["uniqid"] ?? "";
            string campo = Campo(campos, "ordenado_por");
            var lista = documentos.Where(d => d.Obligado == obligado).Select(d => d.Registro())
                .Where(r => (desde == "" || string.CompareOrdinal(((string)r["fc"]).Substring(0, 10), desde) >= 0)
                    && (hasta == "" || string.CompareOrdinal(((string)r["fc"]).Substring(0, 10), hasta) <= 0)
                    && (numero == "" || (string)r["numero_documento"] == numero)
                    && (uniqid == "" || (string)r["uniqid"] == uniqid))
                .OrderBy(r => (string)r[campo] ?? "", StringComparer.Ordinal).ToList();
            if (Campo(campos, "tipo_orden").ToUpperInvariant() == "DESC")
                lista.Reverse();
            int offset, filas;
            int.TryParse(Campo(campos, "offset"), out offset);
            int.TryParse(Campo(campos, "cantidad_filas_por_consulta"), out filas);
            var pagina = lista.Skip(offset).Take(filas > 0 ? filas : lista.Count);
            JObject r2 = Ok(new JArray(pagina));
            r2["total"] = lista.Count.ToString();
            return r2;
        }
    }

    public class EventoDocumento
    {
        public string Numero, Codigo, Descripcion, Fecha, Cude, Emisor, Receptor;
    }

    public class Documento
    {
        public string Obligado, Tipo, TipoElectronico, Numero, Prefijo, Fecha, Adquiriente, AdquirienteNombre, Correo, Total;
        public string Cufe, Uniqid, Transaccion, Entorno, Ip, Base, Milisegundos;
        public DateTime Recibido;
        public JToken Data;
        public string Estado = "N", EstadoFecha = "", Causal = "", Observaciones = "", Acuse = "N";
        public List<EventoDocumento> Eventos = new List<EventoDocumento>();

        /// <summary>The flat record that the transaction and document queries answer.</summary>
        public JObject Registro()
        {
            return new JObject
            {
                ["fc"] = Recibido.ToString("yyyy-MM-dd HH:mm:ss"),
                ["ip"] = Ip,
                ["milseg_ejecucion"] = Milisegundos,
                ["tipo_documento"] = Tipo,
                ["uniqid"] = Uniqid,
                ["prefijo"] = Prefijo,
                ["numero_documento"] = Numero,
                ["adquiriente_nombre"] = AdquirienteNombre,
                ["adquiriente_documento"] = Adquiriente,
                ["fecha_documento"] = Fecha,
                ["url_representacion_xml"] = Base + "/documentos/" + Uniqid + ".xml",
                ["url_representacion_pdf"] = Base + "/documentos/" + Uniqid + ".pdf",
                ["correo_adquiriente"] = Correo,
                ["cufe"] = Cufe,
                ["entorno"] = Entorno,
                ["tipo_factura_electronica"] = TipoElectronico,
                ["valor_total"] = Total,
                ["aceptacion_rechazo_estado"] = Estado,
                ["aceptacion_rechazo_fecha"] = EstadoFecha,
                ["aceptacion_rechazo_observaciones"] = Observaciones,
                ["aceptacion_rechazo_causal"] = Causal,
                ["acuse_recibo"] = Acuse,
                ["correos_enviados"] = Correo == "" ? "0" : "1"
            };
        }
    }
}
