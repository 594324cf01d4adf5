/*
 * One invoice with a header, currency change, buyer, Detalle_Facturavp lines, taxes, retentions,
 * Recargos, Descuentos and totals; it matches Facturasvp, except that
 * Informacion_Factura_Contingencia replaces documento_referencia.
 */
namespace belritro
{
    class Factcont
    {
        public Encabezadovp encabezado { get; set; }
        public Cambio_De_Monedavp cambio_de_moneda { get; set; }
        public Informacion_Factura_Contingencia informacion_factura_contingencia { get; set; }
        public Informacion_Adquirientevp informacion_adquiriente { get; set; }
        public Detalle_Facturavp[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Retencion_Detalle[] retenciones { get; set; }
        public Recargos[] recargos { get; set; }
        public Descuentos[] descuentos { get; set; }
        public Valor_Facturavp valor_factura { get; set; }
    }
}
