/*
 * Checks in Spicy-Test that arrow keys move the ship one column per press and that it stops at the
 * left edge, reading the ship's column off the last full frame.
 */
using Xunit;
using static SpicyInvaders.Tests.Terminal;

namespace SpicyInvaders.Tests
{
    public class Tests001
    {
        private static int ColonneDuVaisseau(string image)
        {
            string[] lignes = image.Split('\n');
            // Looks at the ninth line of the frame: gives the column of ▲, -1 if it is absent, and
            // -2 if the frame has fewer than nine lines, as the empty frame does. Neither value
            // matches a real column.
            return lignes.Length > 8 ? lignes[8].IndexOf('▲') : -2;
        }

        [Fact]
        public void LeVaisseauSuitLesFlechesSansPasserLeBord()
        {
            using var terminal = new Terminal("Spicy-Test");
            // The ship starts in column 18 before any key.
            terminal.Attendre(() => ColonneDuVaisseau(terminal.DerniereImage()) == 18, "le vaisseau en colonne 18");

            terminal.Envoyer(Gauche + Gauche + Gauche);
            terminal.Attendre(() => ColonneDuVaisseau(terminal.DerniereImage()) == 15, "le vaisseau en colonne 15");
            terminal.Envoyer(Droite);
            terminal.Attendre(() => ColonneDuVaisseau(terminal.DerniereImage()) == 16, "le vaisseau en colonne 16");

            // 20 pas à gauche depuis 16 : il s'arrête en 0, et un pas à droite le ramène en 1
            terminal.Envoyer(Repeter(Gauche, 20) + Droite);
            terminal.Attendre(() => ColonneDuVaisseau(terminal.DerniereImage()) == 0, "le vaisseau en colonne 0");
            terminal.Attendre(() => ColonneDuVaisseau(terminal.DerniereImage()) == 1, "le vaisseau en colonne 1");
        }
    }
}
