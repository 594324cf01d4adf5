/*
 * Header with every Encabezado field except numero_orden, plus metodo_de_pago and
 * identificador_de_pago.
 */
namespace belritro
{
    class Encabezadods
    {
        public string id_factura { get; set; }
        public string fecha { get; set; }
        public string hora { get; set; }
        public string[] nota { get; set; }
        public string moneda { get; set; }
        public int tipo_factura { get; set; }
        public int metodo_de_pago { get; set; }
        public int tipo_de_pago { get; set; }
        /// <summary>
        /// identificador_de_pago is a free string alongside the int metodo_de_pago and tipo_de_pago
        /// codes, and nothing here ties them together.
        /// </summary>
        public string identificador_de_pago { get; set; }
        public string numero_resolucion_facturacion { get; set; }
        public string fecha_vencimiento { get; set; }
        public string prefijo { get; set; }
    }
}
