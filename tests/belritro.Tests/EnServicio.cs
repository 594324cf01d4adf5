using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Servicio;
using Xunit;

// The tests share one stand-in and its stored documents: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace belritro.Tests
{
    /// <summary>
    /// One service stand-in for the whole run, started in-process on a free port: BELRITRO_URL
    /// belongs to the process, so every test that talks to the service shares it.
    /// </summary>
    public static class EnServicio
    {
        public const string Nit = "900123456";
        public const string Clave = "Andina#2024";
        public const string Nit2 = "800199436";
        public const string Clave2 = "Valle$2025";

        private static readonly Lazy<Servidor> servidor = new Lazy<Servidor>(() =>
        {
            var s = new Servidor(Servidor.PuertoLibre());
            Environment.SetEnvironmentVariable("BELRITRO_URL", s.Url);
            return s;
        });

        private static int numero = 1000;

        public static string Url
        {
            get { return servidor.Value.Url; }
        }

        public static Servidor Instancia
        {
            get { return servidor.Value; }
        }

        /// <summary>What a gateway in front of the service answers when the service is down.</summary>
        public const string PaginaError = "<html><head><title>502 Bad Gateway</title></head><body><h1>502 Bad Gateway</h1></body></html>";

        /// <summary>The closing delimiter of the library's multipart forms.</summary>
        public const string Cierre = "------WebKitFormBoundary7MA4YWxkTrZu0gW--";

        private static readonly Lazy<string> pasarela = new Lazy<string>(() =>
        {
            var escucha = new HttpListener();
            string url = "http://127.0.0.1:" + Servidor.PuertoLibre() + "/";
            escucha.Prefixes.Add(url);
            escucha.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext c = escucha.GetContext();
                    byte[] pagina = Encoding.UTF8.GetBytes(PaginaError);
                    c.Response.StatusCode = 502;
                    c.Response.ContentType = "text/html";
                    c.Response.OutputStream.Write(pagina, 0, pagina.Length);
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return url;
        });

        /// <summary>An address that answers every request with PaginaError.</summary>
        public static string Pasarela
        {
            get { return pasarela.Value; }
        }

        /// <summary>An address where nothing listens, so every request fails with no answer.</summary>
        public static string SinRespuesta()
        {
            return "http://127.0.0.1:" + Servidor.PuertoLibre();
        }

        /// <summary>Runs llamada with the fixed service addresses pointing where nothing listens.</summary>
        public static void SinServicio(Action llamada)
        {
            string url = Url;
            Environment.SetEnvironmentVariable("BELRITRO_URL", SinRespuesta());
            try { llamada(); }
            finally { Environment.SetEnvironmentVariable("BELRITRO_URL", url); }
        }

        /// <summary>A document number that no other test uses.</summary>
        public static string Numero()
        {
            return Interlocked.Increment(ref numero).ToString();
        }

        /// <summary>Posts one invoice with procesar_json, which sends a JSON file as it stands.</summary>
        public static string Enviar(Program p, string token, string obligado, string prefijo, string numero, string adquiriente = Nit2)
        {
            string archivo = "factura_" + prefijo + numero + ".json";
            File.WriteAllText(Path.Combine(Directory.GetCurrentDirectory(), archivo),
                "{\"facturas\":[{\"encabezado\":{\"id_factura\":\"" + numero + "\",\"prefijo\":\"" + prefijo + "\",\"fecha\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\",\"tipo_factura\":1}," +
                "\"informacion_adquiriente\":{\"identificacion\":\"" + adquiriente + "\",\"correo_electronico\":\"compras@valle.example\",\"nombre\":{\"razon_social\":\"Distribuidora del Valle Ltda.\"}}," +
                "\"valor_factura\":{\"total_factura\":\"119000.00\"}}],\"generalidades\":{\"tipo_ambiente_dian\":2}}");
            return p.procesar_json(Url + "/api/vp/factura_nacional", token, obligado, archivo);
        }
    }
}
