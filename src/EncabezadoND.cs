/*
 * Mirrors EncabezadoNC, with id_nota_debito and tipo_nota_debito in place of the nota_credito
 * pair.
 */
namespace belritro
{
    class EncabezadoND
    {
        public string id_nota_debito { get; set; }
        public string fecha { get; set; }
        public string hora { get; set; }
        public string[] nota { get; set; }
        public string moneda { get; set; }
        public int tipo_nota_debito { get; set; }
    }
}
