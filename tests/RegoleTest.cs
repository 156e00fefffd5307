/*
 * Checks the plain rules beneath the exercises, with no scene loaded: integers and decimals
 * spelled out in Italian words in several letter-case formats, durations in seconds formatted as
 * minutes, seconds and hundredths, and random integers drawn without repetition. Parallel test
 * runs are turned off for the whole assembly, and the last test seeds the global
 * UnityEngine.Random state.
 */
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Test
{
    // Le regole sotto gli esercizi, senza scena: numeri in lettere, durate, numeri casuali
    public class RegoleTest
    {
        /// <summary>
        /// Every row uses the CAPITALIZZATO format, which joins groups without spaces and
        /// capitalizes each group, as 2021 gives "DuemilaVentuno".
        /// </summary>
        [Theory]
        [InlineData(7, "Sette")]
        [InlineData(13, "Tredici")]
        [InlineData(30, "Trenta")]
        [InlineData(45, "Quarantacinque")]
        [InlineData(21, "Ventuno")]
        [InlineData(88, "Ottantotto")]
        [InlineData(100, "Cento")]
        [InlineData(347, "Trecentoquarantasette")]
        [InlineData(1, "Uno")]
        [InlineData(1000, "Mille")]
        [InlineData(2021, "DuemilaVentuno")]
        [InlineData(1000000, "Unmilione")]
        public void NumeriInteriInLettere(int numero, string atteso)
        {
            Assert.Equal(atteso, NumeriInLettere.NumeroInLettere(numero, NumeriInLettere.enumFormato.CAPITALIZZATO));
        }

        //----------
        [Fact]
        public void ZeroDecimaliEFormati()
        {
            // Zero stays lowercase even when capitalized. Decimals are joined with " e ", and a
            // leading zero in the fraction is spelled out, so 1.05 gives "Uno e zero Cinque".
            Assert.Equal("zero", NumeriInLettere.NumeroInLettere(0, NumeriInLettere.enumFormato.CAPITALIZZATO));
            Assert.Equal("Due e Cinque", NumeriInLettere.NumeroInLettere(2.5m, NumeriInLettere.enumFormato.CAPITALIZZATO));
            Assert.Equal("Uno e zero Cinque", NumeriInLettere.NumeroInLettere(1.05m, NumeriInLettere.enumFormato.CAPITALIZZATO));

            Assert.Equal("DUEMILAVENTUNO", NumeriInLettere.NumeroInLettere(2021, NumeriInLettere.enumFormato.MAIUSCOLO));
            Assert.Equal("duemilaventuno", NumeriInLettere.NumeroInLettere(2021, NumeriInLettere.enumFormato.MINUSCOLO));
            // The spaced formats put a space before every group, which is why the result starts
            // with a space.
            Assert.Equal(" DUEMILA VENTUNO", NumeriInLettere.NumeroInLettere(2021, NumeriInLettere.enumFormato.SPAZIATO_MAIUSCOLO));
            Assert.Equal(" duemila ventuno", NumeriInLettere.NumeroInLettere(2021, NumeriInLettere.enumFormato.SPAZIATO_MINUSCOLO));
            Assert.Equal(" duemila uno", NumeriInLettere.NumeroInLettere(2001, NumeriInLettere.enumFormato.SPAZIATO_MINUSCOLO));
            Assert.Equal("DuemilaVentuno", NumeriInLettere.NumeroInLettere(2021, NumeriInLettere.enumFormato.CAPITALIZZATO));
        }

        //----------
        [Fact]
        public void DurateInMinutiSecondiECentesimi()
        {
            // Fractions of a second are cut, not rounded, so 9.7 gives 09. With no whole minute,
            // the minute field is left out.
            Assert.Equal("1'   15\"", Formati.DurataFormattataMS(75.4f));
            Assert.Equal("09\"", Formati.DurataFormattataMS(9.7f));
            Assert.Equal("2'   00\"   25c", Formati.DurataFormattataMSC(120.25f));
            Assert.Equal("03\"   50c", Formati.DurataFormattataMSC(3.5f));
        }

        //----------
        [Fact]
        public void NumeriCasualiSenzaRipetizioni()
        {
            // Ten numbers from the inclusive range 5 to 14 must be a shuffle of the whole range.
            int[] tutti = GestioneNumeri.ArrayNumeriInteri(5, 14, 10);
            Assert.Equal(Enumerable.Range(5, 10), tutti.OrderBy(n => n));

            var alcuni = GestioneNumeri.ListaNumeriInteri(1, 20, 6);
            Assert.Equal(6, alcuni.Distinct().Count());
            Assert.All(alcuni, n => Assert.InRange(n, 1, 20));

            // ogni ordine di tre numeri esce con la stessa frequenza, circa 10000 volte su 60000
            UnityEngine.Random.InitState(4);
            // With a fixed seed, three numbers have 3! = 6 orders. So 60000 draws give about 10000
            // each, with 500 allowed either way.
            var ordini = Enumerable.Range(0, 60000).GroupBy(i => string.Join(",", GestioneNumeri.ArrayNumeriInteri(1, 3, 3)));
            Assert.Equal(6, ordini.Count());
            Assert.All(ordini, o => Assert.InRange(o.Count(), 9500, 10500));
        }
    }
}
