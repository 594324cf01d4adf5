/*
 * An invoice with an Encabezado, an array of Informacion_Mandante, a buyer, Detalle_FacturaMa
 * lines, an Impuestos array and one Valor_Factura total.
 */
namespace belritro
{
    class Factmand
    {
        public Encabezado encabezado { get; set; }
        public Informacion_Mandante[] informacion_mandantes { get; set; }
        public Informacion_Adquiriente informacion_adquiriente { get; set; }
        public Detalle_FacturaMa[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Valor_Factura valor_factura { get; set; }
    }
}
