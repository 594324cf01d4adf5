/*
 * Credit note with the same sections as Nota_Creditovp, except that the header, buyer, line and
 * total types end in ds, while Informacion_Factura, Cambio_De_Monedavp, Impuestos,
 * Retencion_Detalle, Recargos and Descuentos are shared with it.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace belritro
{
    class Nota_Creditods
    {
        public EncabezadoNCds encabezado { get; set; }
        public Informacion_Factura informacion_factura { get; set; }
        public Cambio_De_Monedavp cambio_de_moneda { get; set; }
        public Informacion_Adquirienteds informacion_adquiriente { get; set; }
        public Detalle_FacturaNCds[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Retencion_Detalle[] retenciones { get; set; }
        public Recargos[] recargos { get; set; }
        public Descuentos[] descuentos { get; set; }
        public Valor_Nota_Creditods valor_nota_credito { get; set; }
    }
}
