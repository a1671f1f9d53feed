/*
 * Drives the JallaRia program's menu through a terminal: Up then Enter quits, Enter starts a game
 * that Échap ends, and two Downs then Enter list players saved beforehand through
 * Menu.DatabaseConnection.
 */
using System.Text.RegularExpressions;
using System.Threading;
using SpaceInvaders;
using Xunit;
using static SpicyInvaders.Tests.Terminal;

namespace SpicyInvaders.Tests
{
    public class Tests002
    {
        [Fact]
        public void LeMenuPasseDuHautAQuitterEtFinit()
        {
            using var terminal = new Terminal("JallaRia");
            terminal.Attendre("5. Quitter");
            terminal.Envoyer(Haut + Entree);
            // Finit waits up to 15 seconds, so a program that keeps running fails here.
            Assert.True(terminal.Finit());
        }

        [Fact]
        public void JouerMontreLeJeuEtEchapRamèneAuMenu()
        {
            using var terminal = new Terminal("JallaRia");
            terminal.Attendre("5. Quitter");
            terminal.Envoyer(Entree);
            // ■ and ▲ both appear in one full frame once the game is drawn.
            terminal.Attendre(() => terminal.DerniereImage().Contains("■") && terminal.DerniereImage().Contains("▲"), "le jeu");

            // Échap finit la partie : l'écran ne bouge plus, et une touche ramène au menu
            terminal.Envoyer(Echap);
            int taille = 0;
            // The game counts as over once the output stops growing for 500 ms. taille then holds
            // that length, so the menu is looked for only in text printed after it.
            terminal.Attendre(() => { taille = terminal.Sortie.Length; Thread.Sleep(500); return terminal.Sortie.Length == taille; }, "la fin de la partie");
            terminal.Envoyer(Entree);
            terminal.Attendre("5. Quitter", taille);
        }

        [Fact]
        public void HighscoreListeLesJoueurs()
        {
            // Clearing by prefix before and after removes rows left by an earlier failed run.
            Joueurs.Effacer("essai002");
            new Menu.DatabaseConnection().SaveScore("essai002alice", 12);
            new Menu.DatabaseConnection().SaveScore("essai002bob", 34);
            try
            {
                using var terminal = new Terminal("JallaRia");
                terminal.Attendre("5. Quitter");
                terminal.Envoyer(Bas + Bas + Entree);
                // Texte drops "\r", so each listed line ends in "\n"; the ID is any number.
                terminal.Attendre(() => Regex.IsMatch(Texte(terminal.Sortie), @"ID: \d+, Nickname: essai002alice, Score: 12\n")
                    && Regex.IsMatch(Texte(terminal.Sortie), @"ID: \d+, Nickname: essai002bob, Score: 34\n"), "les deux joueurs");
            }
            finally
            {
                Joueurs.Effacer("essai002");
            }
        }
    }
}
