/*
 * Holds the same Factexp array as Datafexp, but paired with Generalidadesvp instead of
 * Generalidades.
 */
namespace belritro
{
    class Datafexpvp
    {
        public Factexp[] facturas { get; set; }
        public Generalidadesvp generalidades { get; set; }
    }
}
