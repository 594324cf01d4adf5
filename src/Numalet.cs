using System;
using System.Globalization;
using Humanizer;

namespace belritro
{
    /// <summary>
    /// Writes an amount in Spanish words: the integer part spelled out, then " con NN/100" for the
    /// cents, e.g. 1234.56 gives "mil doscientos treinta y cuatro con 56/100".
    /// </summary>
    public class Numalet
    {
        public string ToCustomCardinal(decimal valor)
        {
            decimal entero = Math.Truncate(valor);
            int centavos = (int)Math.Round((valor - entero) * 100);
            return ((long)entero).ToWords(new CultureInfo("es")) + " con " + centavos.ToString("00") + "/100";
        }
    }
}
