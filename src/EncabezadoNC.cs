/*
 * Header with id_nota_credito, string date, time and currency, a notes array and an int
 * tipo_nota_credito.
 */
namespace belritro
{
    class EncabezadoNC
    {
        public string id_nota_credito { get; set; }
        public string fecha { get; set; }
        public string hora { get; set; }
        public string[] nota { get; set; }
        public string moneda { get; set; }
        public int tipo_nota_credito { get; set; }
    }
}
