using System;
using System.IO;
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
