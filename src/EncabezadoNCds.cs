/*
 * Has every EncabezadoNC field plus an int metodo_de_pago and tipo_de_pago and a string
 * fecha_vencimiento.
 */
namespace belritro
{
    class EncabezadoNCds
    {
        public string id_nota_credito { get; set; }
        public string fecha { get; set; }
        public string hora { get; set; }
        public int metodo_de_pago { get; set; }
        public int tipo_de_pago { get; set; }
        public string fecha_vencimiento { get; set; }
        /// <summary>
        /// nota is an array, so a header may carry several notes or none.
        /// </summary>
        public string[] nota { get; set; }
        public string moneda { get; set; }
        public int tipo_nota_credito { get; set; }
    }
}
