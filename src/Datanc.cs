/*
 * Wraps an array of Nota_Credito with one Generalidades block for the whole array.
 */
namespace belritro
{
    class Datanc
    {
        public Nota_Credito[] nota_credito { get; set; }
        public Generalidades generalidades { get; set; }
    }
}
