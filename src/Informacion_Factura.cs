/*
 * Holds id_factura, codigo_unico_factura, fecha and hora, all as strings.
 */
namespace belritro
{
    class Informacion_Factura
    {
		public string id_factura { get; set; }
		public string codigo_unico_factura { get; set; }
        public string fecha { get; set; }
        public string hora { get; set; }
	}
}
