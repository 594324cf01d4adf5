/*
 * Like Factmand, but built on Encabezadovp, Informacion_Mandantevp, Informacion_Adquirientevp and
 * Valor_Facturavp, and it adds invoice-level retenciones, recargos and descuentos arrays.
 */
namespace belritro
{
    class Factmandvp
    {
        public Encabezadovp encabezado { get; set; }
        public Informacion_Mandantevp[] informacion_mandantes { get; set; }
        public Informacion_Adquirientevp informacion_adquiriente { get; set; }
        public Detalle_FacturaMavp[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Retencion_Detalle[] retenciones { get; set; }
        public Recargos[] recargos { get; set; }
        public Descuentos[] descuentos { get; set; }
        public Valor_Facturavp valor_factura { get; set; }
    }
}
