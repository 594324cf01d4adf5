/*
 * Flat set of free-form string fields: a vendedor, a son text, value and percentage pairs for
 * rte_ica, rte_iva and rte_fuente, four numbered cobro slots and four numbered liq slots.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
namespace belritro
{
    class OtrosNotas
    {
        public string vendedor { get; set; }
        public string son { get; set; }
        /// <summary>
        /// Values and percentages are strings, so no rounding, culture formatting or range check
        /// happens in this class.
        /// </summary>
        public string vr_rte_ica { get; set; }
        public string pct_rte_ica { get; set; }
        public string vr_rte_iva { get; set; }
        public string pct_rte_iva { get; set; }
        public string vr_rte_fuente { get; set; }
        public string pct_rte_fuente { get; set; }
        /// <summary>
        /// Each cobro slot is a concepto, fecha and monto triple numbered 1 to 4; a fifth entry has
        /// no place here.
        /// </summary>
        public string concepto_cobro1 { get; set; }
        public string fecha_cobro1 { get; set; }
        public string monto_cobro1 { get; set; }
        public string concepto_cobro2 { get; set; }
        public string fecha_cobro2 { get; set; }
        public string monto_cobro2 { get; set; }
        public string concepto_cobro3 { get; set; }
        public string fecha_cobro3 { get; set; }
        public string monto_cobro3 { get; set; }
        public string concepto_cobro4 { get; set; }
        public string fecha_cobro4 { get; set; }
        public string monto_cobro4 { get; set; }
        /// <summary>
        /// Each liq slot groups desc, bas, porc and valor under the same number, from 1 to 4.
        /// </summary>
        public string liqdesc1 { get; set; }
        public string liqbas1 { get; set; }
        public string liqporc1 { get; set; }
        public string liqvalor1 { get; set; }
        public string liqdesc2 { get; set; }
        public string liqbas2 { get; set; }
        public string liqporc2 { get; set; }
        public string liqvalor2 { get; set; }
        public string liqdesc3 { get; set; }
        public string liqbas3 { get; set; }
        public string liqporc3 { get; set; }
        public string liqvalor3 { get; set; }
        public string liqdesc4 { get; set; }
        public string liqbas4 { get; set; }
        public string liqporc4 { get; set; }
        public string liqvalor4 { get; set; }



    }
}
