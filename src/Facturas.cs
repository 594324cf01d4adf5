/*
 * A basic invoice with an Encabezado header, a buyer, Detalle_Factura lines, an Impuestos array
 * and one Valor_Factura total.
 */
namespace belritro
{
    class Facturas
    {
        public Encabezado encabezado { get; set; }
        public Informacion_Adquiriente informacion_adquiriente { get; set; }
        public Detalle_Factura[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Valor_Factura valor_factura { get; set; }
    }
}
