/*
 * An invoice shaped like Facturasvp without documento_referencia, whose lines use
 * Detalle_Facturaexpvp and so carry no nota_detalle.
 */
namespace belritro
{
    class Factexp
    {
        public Encabezadovp encabezado { get; set; }
        public Cambio_De_Monedavp cambio_de_moneda { get; set; }
        public Informacion_Adquirientevp informacion_adquiriente { get; set; }
        public Detalle_Facturaexpvp[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Retencion_Detalle[] retenciones { get; set; }
        public Recargos[] recargos { get; set; }
        /// <summary>
        /// descuentos and recargos are invoice-level arrays, separate from the per-line
        /// Cargo_Descuento.
        /// </summary>
        public Descuentos[] descuentos { get; set; }
        public Valor_Facturavp valor_factura { get; set; }
    }
}
