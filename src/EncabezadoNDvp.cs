/*
 * Has every EncabezadoND field plus an int metodo_de_pago and tipo_de_pago and a string
 * identificador_de_pago; unlike EncabezadoNCds, it has no fecha_vencimiento.
 */
namespace belritro
{
    class EncabezadoNDvp
    {
        public string id_nota_debito { get; set; }
        public string fecha { get; set; }
        public string hora { get; set; }
        public string[] nota { get; set; }
        public string moneda { get; set; }
        public int tipo_nota_debito { get; set; }
        public int metodo_de_pago { get; set; }
        public int tipo_de_pago { get; set; }
        public string identificador_de_pago { get; set; }
    }
}
