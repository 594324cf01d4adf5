/*
 * Header with id, date, time and currency as strings, a notes array, resolution number, due date,
 * order number and prefix.
 */
namespace belritro
{
    class Encabezado
    {
        public string id_factura { get; set; }
        public string fecha { get; set; }
        public string hora { get; set; }
        public string[] nota { get; set; }
        public string moneda { get; set; }
        /// <summary>
        /// tipo_factura and tipo_de_pago are int codes, and no range is checked on them here.
        /// </summary>
        public int tipo_factura { get; set; }
        public int tipo_de_pago { get; set; }
        public string numero_resolucion_facturacion { get; set; }
        public string fecha_vencimiento { get; set; }
        public string numero_orden { get; set; }
        public string prefijo { get; set; }
    }
}
