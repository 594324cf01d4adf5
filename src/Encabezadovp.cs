/*
 * Superset of Encabezado and Encabezadods: it has all the Encabezado fields plus metodo_de_pago
 * and identificador_de_pago, so it also keeps numero_orden.
 */
namespace belritro
{
    class Encabezadovp
    {
        public string id_factura { get; set; }
        /// <summary>
        /// fecha, hora and fecha_vencimiento are strings, so this type checks no date or time
        /// format.
        /// </summary>
        public string fecha { get; set; }
        public string hora { get; set; }
        public string[] nota { get; set; }
        public string moneda { get; set; }
        public int tipo_factura { get; set; }
        public int metodo_de_pago { get; set; }
        public int tipo_de_pago { get; set; }
        public string identificador_de_pago { get; set; }
        public string numero_resolucion_facturacion { get; set; }
        public string fecha_vencimiento { get; set; }
        public string numero_orden { get; set; }
        public string prefijo { get; set; }
    }
}
