/*
 * An invoice built from Encabezadods, Informacion_Adquirienteds, Detalle_Facturads and
 * Valor_Facturads, plus a Cambio_De_Monedavp and invoice-level Impuestos, retention, Recargos and
 * Descuentos arrays.
 */
namespace belritro
{
    class Facturasds
    {
        public Encabezadods encabezado { get; set; }
        public Cambio_De_Monedavp cambio_de_moneda { get; set; }
        public Informacion_Adquirienteds informacion_adquiriente { get; set; }
        public Detalle_Facturads[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Retencion_Detalle[] retenciones { get; set; }
        public Recargos[] recargos { get; set; }
        public Descuentos[] descuentos { get; set; }
        public Valor_Facturads valor_factura { get; set; }
    }
}
