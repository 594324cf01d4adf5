/*
 * Plain data-holder classes: each groups related values as public auto-properties with no
 * behavior, validation or constructors, so every string starts null, every int 0 and the bool
 * false until a caller sets them. Nearly all amounts, percentages, dates and coordinates are
 * stored as text, which leaves parsing, rounding and formatting to whoever fills or reads them.
 * Several families repeat the same totals shape with extra fields in their suffixed variants.
 * Reclamo and Registro_Error nest other model types through properties. The classes declare no
 * serialization attributes, so name-based mappers such as Newtonsoft.Json would match each
 * property by its exact spelling.
 */
using System.Windows.Forms;
using RestSharp;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Net.Mail;

namespace belritro
{
    public partial class Program
    {
    }

    /// <summary>
    /// Identification and role of a person; tipo_identificacion is the only numeric field, so an
    /// unset instance reports 0 rather than null.
    /// </summary>
    class Quien_Recibio_Documento
    {
        public int tipo_identificacion { get; set; }
        public string identificacion { get; set; }
        public string nombres { get; set; }
        public string apellidos { get; set; }
        public string cargo { get; set; }
        public string area { get; set; }
    }

    /// <summary>
    /// A surcharge line whose percentage, base and total are all text, so no check ties
    /// valor_total_recargo to the base and percentage.
    /// </summary>
    class Recargos
    {
        public string nombre_recargo { get; set; }
        public string porcentaje_recargo { get; set; }
        public string valor_base_calculo_recargo { get; set; }
        public string valor_total_recargo { get; set; }
    }

    /// <summary>
    /// Combines an array of Evento_Reclamo with one Generalidades_Reclamo; a null evento and an
    /// empty array are different states that readers must handle separately.
    /// </summary>
    class Reclamo
    {
        public Evento_Reclamo[] evento { get; set; }
        public Generalidades_Reclamo generalidades { get; set; }
    }

    /// <summary>
    /// Public, so it cannot expose internal types from this file in its own public members without
    /// a compile error.
    /// </summary>
    public class Regalo
    {
        public bool es_regalo { get; set; }
        /// <summary>
        /// Numeric code paired with a text price; an unset instance carries code 0 and a null
        /// price.
        /// </summary>
        public int cod_precio_referencia { get; set; }
        public string precio_referencia { get; set; }
    }

    /// <summary>
    /// Flat record of many string fields, including the timing value milseg_ejecucion and
    /// valor_total, so sorting or summing them needs explicit parsing first.
    /// </summary>
    class Registro
    {
        /// <summary>
        /// Each field is independent; nothing here keeps the acceptance, rejection and receipt
        /// fields consistent with each other.
        /// </summary>
        public string fc { get; set; }
        public string ip { get; set; }
        public string milseg_ejecucion { get; set; }
        public string tipo_documento { get; set; }
        public string uniqid { get; set; }
        public string prefijo { get; set; }
        public string numero_documento { get; set; }
        public string adquiriente_nombre { get; set; }
        public string adquiriente_documento { get; set; }
        public string fecha_documento { get; set; }
        public string url_representacion_xml { get; set; }
        public string url_representacion_pdf { get; set; }
        public string correo_adquiriente { get; set; }
        public string cufe { get; set; }
        public string entorno { get; set; }
        public string tipo_factura_electronica { get; set; }
        public string valor_total { get; set; }
        public string aceptacion_rechazo_fecha { get; set; }
        public string aceptacion_rechazo_estado { get; set; }
        public string aceptacion_rechazo_observaciones { get; set; }
        public string aceptacion_rechazo_causal { get; set; }
        public string acuse_recibo { get; set; }
        public string correos_enviados { get; set; }
    }

    /// <summary>
    /// Holds an error code and description plus an optional list of per-property details.
    /// </summary>
    class Registro_Error
    {
        public string codigo_error { get; set; }
        public string descripcion_error { get; set; }
        /// <summary>
        /// Null unless assigned; each Resultado pairs a propiedad string with a descripcion string.
        /// </summary>
        public Resultado[] resultado { get; set; }
    }

    class Resultado
    {
        public string propiedad { get; set; }
        public string descripcion { get; set; }
    }

    /// <summary>
    /// Public detail line with an int codigo and text percentage and amounts, so valor_retenido is
    /// not derived from porcentaje and valor_base here.
    /// </summary>
    public class Retencion_Detalle
    {
        public int codigo { get; set; }
        public string porcentaje { get; set; }
        public string valor_base { get; set; }
        public string valor_retenido { get; set; }
    }

    /// <summary>
    /// Position and size kept as strings; any drawing code must convert them to numbers before use.
    /// </summary>
    public class Rg_coordenadas
    {
        public string x { get; set; }
        public string y { get; set; }
        public string size { get; set; }
    }

    /// <summary>
    /// Both members are string arrays that default to null, not empty, so enumerating them
    /// unchecked throws.
    /// </summary>
    class rut
    {
        public string[] resp_calidades_atributos { get; set; }
        public string[] usuario_aduanero { get; set; }
    }

    /// <summary>
    /// Four tax slots plus a payable amount per unit, all text.
    /// </summary>
    class Valores_UnitariosNC
    {
        public string valor_impuesto_1 { get; set; }
        public string valor_impuesto_2 { get; set; }
        public string valor_impuesto_3 { get; set; }
        public string valor_impuesto_4 { get; set; }
        public string valor_a_pagar { get; set; }
    }

    /// <summary>
    /// Public per-unit values extending the NC shape with discount fields and three retention
    /// amounts before valor_a_pagar.
    /// </summary>
    public class Valores_Unitariosvp
    {
        public string valor_descuento { get; set; }
        public string valor_con_descuento { get; set; }
        public string valor_impuesto_1 { get; set; }
        public string valor_impuesto_2 { get; set; }
        public string valor_impuesto_3 { get; set; }
        public string valor_impuesto_4 { get; set; }
        public string valor_reteiva { get; set; }
        public string valor_retefuente { get; set; }
        public string valor_reteica { get; set; }
        public string valor_a_pagar { get; set; }
    }

    /// <summary>
    /// Base totals with four tax slots and one overall total, without the retention or surcharge
    /// fields of the suffixed variants.
    /// </summary>
    class Valor_Factura
    {
        public string valor_base { get; set; }
        public string valor_base_calculo_impuestos { get; set; }
        public string valor_anticipo { get; set; }
        public string valor_descuento_total { get; set; }
        public string valor_total_impuesto_1 { get; set; }
        public string valor_total_impuesto_2 { get; set; }
        public string valor_total_impuesto_3 { get; set; }
        public string valor_total_impuesto_4 { get; set; }
        public string total_factura { get; set; }
    }

    /// <summary>
    /// Adds valor_base_mas_impuestos, surcharges, three retention totals and a separate
    /// valor_total_a_pagar to the Valor_Factura fields; nothing computes total_factura or the
    /// payable amount from the parts.
    /// </summary>
    public class Valor_Facturavp
    {
        public string valor_base { get; set; }
        public string valor_base_calculo_impuestos { get; set; }
        public string valor_base_mas_impuestos { get; set; }
        public string valor_anticipo { get; set; }
        public string valor_descuento_total { get; set; }
        public string valor_total_recargos { get; set; }
        public string valor_total_impuesto_1 { get; set; }
        public string valor_total_impuesto_2 { get; set; }
        public string valor_total_impuesto_3 { get; set; }
        public string valor_total_impuesto_4 { get; set; }
        public string valor_total_reteiva { get; set; }
        public string valor_total_retefuente { get; set; }
        public string valor_total_reteica { get; set; }
        public string total_factura { get; set; }
        public string valor_total_a_pagar { get; set; }
    }

    /// <summary>
    /// Keeps a single tax slot and two retention totals, reteiva and reterenta, instead of the four
    /// tax slots and three retentions of the vp variant.
    /// </summary>
    class Valor_Facturads
    {
        public string valor_base { get; set; }
        public string valor_base_calculo_impuestos { get; set; }
        public string valor_base_mas_impuestos { get; set; }
        public string valor_anticipo { get; set; }
        public string valor_descuento_total { get; set; }
        public string valor_total_recargos { get; set; }
        public string valor_total_impuesto_1 { get; set; }
        public string valor_total_reteiva { get; set; }
        public string valor_total_reterenta { get; set; }
        public string total_factura { get; set; }
        public string valor_total_a_pagar { get; set; }
    }

    /// <summary>
    /// Same tax layout as Valor_Factura but ends in total_nota_credito and has no anticipo or
    /// discount fields.
    /// </summary>
    class Valor_Nota_Credito
    {
        public string valor_base { get; set; }
        public string valor_base_calculo_impuestos { get; set; }
        public string valor_total_impuesto_1 { get; set; }
        public string valor_total_impuesto_2 { get; set; }
        public string valor_total_impuesto_3 { get; set; }
        public string valor_total_impuesto_4 { get; set; }
        public string total_nota_credito { get; set; }
    }

    /// <summary>
    /// Mirrors Valor_Facturads minus valor_anticipo, with total_nota_credito in place of
    /// total_factura.
    /// </summary>
    class Valor_Nota_Creditods
    {
        public string valor_base { get; set; }
        public string valor_base_calculo_impuestos { get; set; }
        public string valor_base_mas_impuestos { get; set; }
        public string valor_descuento_total { get; set; }
        public string valor_total_recargos { get; set; }
        public string valor_total_impuesto_1 { get; set; }
        public string valor_total_reteiva { get; set; }
        public string valor_total_reterenta { get; set; }
        public string total_nota_credito { get; set; }
        public string valor_total_a_pagar { get; set; }
    }

    /// <summary>
    /// Mirrors Valor_Facturavp minus valor_anticipo, with total_nota_credito as its total.
    /// </summary>
    class Valor_Nota_Creditovp
    {
        public string valor_base { get; set; }
        public string valor_base_calculo_impuestos { get; set; }
        public string valor_base_mas_impuestos { get; set; }
        public string valor_descuento_total { get; set; }
        public string valor_total_recargos { get; set; }
        public string valor_total_impuesto_1 { get; set; }
        public string valor_total_impuesto_2 { get; set; }
        public string valor_total_impuesto_3 { get; set; }
        public string valor_total_impuesto_4 { get; set; }
        public string valor_total_reteiva { get; set; }
        public string valor_total_retefuente { get; set; }
        public string valor_total_reteica { get; set; }
        public string total_nota_credito { get; set; }
        public string valor_total_a_pagar { get; set; }
    }

    /// <summary>
    /// Same shape as Valor_Nota_Credito, with total_nota_debito as the closing field.
    /// </summary>
    class Valor_Nota_Debito
    {
        public string valor_base { get; set; }
        public string valor_base_calculo_impuestos { get; set; }
        public string valor_total_impuesto_1 { get; set; }
        public string valor_total_impuesto_2 { get; set; }
        public string valor_total_impuesto_3 { get; set; }
        public string valor_total_impuesto_4 { get; set; }
        public string total_nota_debito { get; set; }
    }

    /// <summary>
    /// Field-for-field match of Valor_Facturavp except that total_nota_debito replaces
    /// total_factura.
    /// </summary>
    class Valor_Nota_Debitovp
    {
        public string valor_base { get; set; }
        public string valor_base_calculo_impuestos { get; set; }
        public string valor_base_mas_impuestos { get; set; }
        public string valor_anticipo { get; set; }
        public string valor_descuento_total { get; set; }
        public string valor_total_recargos { get; set; }
        public string valor_total_impuesto_1 { get; set; }
        public string valor_total_impuesto_2 { get; set; }
        public string valor_total_impuesto_3 { get; set; }
        public string valor_total_impuesto_4 { get; set; }
        public string valor_total_reteiva { get; set; }
        public string valor_total_retefuente { get; set; }
        public string valor_total_reteica { get; set; }
        public string total_nota_debito { get; set; }
        public string valor_total_a_pagar { get; set; }
    }

    /// <summary>
    /// Totals with a generic valor_total field in place of a document-specific total name.
    /// </summary>
    class Valor_Total_Moneda
    {
        public string valor_base { get; set; }
        /// <summary>
        /// Spelled in the singular here while the other totals classes use
        /// valor_base_calculo_impuestos, so name-based copying or mapping between them leaves this
        /// field unset.
        /// </summary>
        public string valor_base_calculo_impuesto { get; set; }
        public string valor_total_impuesto_1 { get; set; }
        public string valor_total_impuesto_2 { get; set; }
        public string valor_total_impuesto_3 { get; set; }
        public string valor_total_impuesto_4 { get; set; }
        public string valor_total { get; set; }
    }
}
