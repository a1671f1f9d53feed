/*
 * Tests SpaceInvaders both through a terminal and by calling its classes in the test process. The
 * terminal tests quit from the menu, play a game under a typed name until one hit and check the
 * saved score, and check that the highscore screen shows the five best players in order. The
 * in-process tests capture Console.Out to check the connection messages, including those with an
 * unreachable port. They also step an ennemi and a vaisseau, whose bounds come from the test
 * host's Console.WindowWidth.
 */
using System;
using System.IO;
using System.Linq;
using SpaceInvaders;
using Xunit;
using static SpicyInvaders.Tests.Terminal;

namespace SpicyInvaders.Tests
{
    public class Tests003
    {
        [Fact]
        public void QuitterFinitLeProgramme()
        {
            using var terminal = new Terminal("SpaceInvaders");
            terminal.Attendre("5. Quitter");
            terminal.Envoyer(Haut + Entree);
            Assert.True(terminal.Finit());
        }

        [Fact]
        public void UnePartieTouchéeEstEnregistréeApresEchap()
        {
            Joueurs.Effacer("essai003partie");
            using var terminal = new Terminal("SpaceInvaders");
            terminal.Attendre("5. Quitter");
            terminal.Envoyer(Entree);
            terminal.Attendre("Ingrese su nombre: ");
            terminal.Envoyer("essai003partie" + Entree);

            // l'ennemi, sur la ligne 1, va vers la droite : le tir part 5 colonnes devant lui
            int ennemi = -1;
            terminal.Attendre(() =>
            {
                // When the frame's first line holds 100 columns and its '\n', ■ in row 1, column c
                // sits at index 101 + c. Minus 1, that becomes 100 + c, so /100 gives the row and
                // %100 the column. For example, column 30 gives 130, which reads as row 1, column
                // 30.
                ennemi = terminal.DerniereImage().IndexOf('■') - 1;
                // Columns 20 to 50 keep the move count, ennemi % 100 - 5, at 15 or more.
                return ennemi / 100 == 1 && ennemi % 100 >= 20 && ennemi % 100 <= 50;
            }, "l'ennemi sur la ligne 1");
            // For an enemy in column 30, this sends 25 right presses and then space to fire.
            terminal.Envoyer(Repeter(Droite, ennemi % 100 - 5) + " ");
            // The offset of the hit marks where later menu text must start.
            int touche = terminal.Attendre("Score: 1");

            terminal.Envoyer(Echap);
            // Polls the table until the named row holds 1 point; Equals also copes with a null
            // result.
            terminal.Attendre(() => Equals(Joueurs.Points("essai003partie"), 1), "le score enregistré");
            terminal.Envoyer(Entree);
            terminal.Attendre("5. Quitter", touche);
            Joueurs.Effacer("essai003partie");
        }

        [Fact]
        public void HighscoreMontreLesCinqMeilleurs()
        {
            Joueurs.Effacer("essai003top");
            for (int i = 1; i <= 6; i++)
            {
                // Scores above 2 000 000 000, still within int, outrank the other rows in the
                // table, so the top five are top6 down to top2 and top1 is left out.
                new Menu.DatabaseConnection().SaveScore("essai003top" + i, 2000000000 + i);
            }
            try
            {
                using var terminal = new Terminal("SpaceInvaders");
                terminal.Attendre("5. Quitter");
                terminal.Envoyer(Bas + Bas + Entree);
                int liste = terminal.Attendre("------- Highscores -------");
                terminal.Attendre("Appuyez sur une touche", liste);
                // Skip(1) passes over the header line; after the five entries a blank line comes
                // before the prompt.
                string[] lignes = Texte(terminal.Sortie.Substring(liste)).Split('\n');
                Assert.Equal(new[] { "essai003top6: 2000000006", "essai003top5: 2000000005", "essai003top4: 2000000004",
                    "essai003top3: 2000000003", "essai003top2: 2000000002", "" }, lignes.Skip(1).Take(6));
            }
            finally
            {
                Joueurs.Effacer("essai003top");
            }
        }

        /// <summary>
        /// Redirects Console.Out so that what action prints is captured, and restores the writer in
        /// finally even if action throws; the result is trimmed.
        /// </summary>
        private static string Ecrit(Action action)
        {
            var ecrit = new StringWriter();
            var avant = System.Console.Out;
            System.Console.SetOut(ecrit);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(avant);
            }
            return ecrit.ToString().Trim();
        }

        [Fact]
        public void TestConnectionDitConnexionOK()
        {
            Assert.Equal("Connexion OK", Ecrit(() => new Menu.DatabaseConnection().TestConnection()));
        }

        [Fact]
        public void SansServeurLesRequetesDisentErreur()
        {
            var connexion = new Menu.DatabaseConnection();
            // With the port changed to 1, both queries must print a message starting with "Erreur
            // " and return rather than throw, and GetTop5Highscores must return an empty list.
            connexion.connectionString = connexion.connectionString.Replace("Port=6033", "Port=1");

            Assert.StartsWith("Erreur ", Ecrit(() => connexion.TestConnection()));
            var highscores = new System.Collections.Generic.List<(string, int)>();
            Assert.StartsWith("Erreur ", Ecrit(() => highscores = connexion.GetTop5Highscores()));
            Assert.Empty(highscores);
        }

        [Fact]
        public void LEnnemiTourneAuxBordsEtDescend()
        {
            // From x = bord - 1 moving right: the first step reaches bord and moves down to row 1;
            // the second turns back to bord - 1 on row 2; the third keeps going left, to bord - 2,
            // and stays on row 2.
            int bord = System.Console.WindowWidth - 6;
            var ennemi = new ennemi(bord - 1, 0);
            ennemi.positionNouvelle();
            Assert.Equal((bord, 1), (ennemi.X, ennemi.Y));
            ennemi.positionNouvelle();
            Assert.Equal((bord - 1, 2), (ennemi.X, ennemi.Y));
            ennemi.positionNouvelle();
            Assert.Equal((bord - 2, 2), (ennemi.X, ennemi.Y));

            // Moving left with MoveDown false, two steps from (1, 5) end at (1, 6).
            ennemi = new ennemi(1, 5) { MoveDroite = false, MoveDown = false };
            ennemi.positionNouvelle();
            ennemi.positionNouvelle();
            Assert.Equal((1, 6), (ennemi.X, ennemi.Y));
        }

        [Fact]
        public void LeVaisseauSArreteAuxBords()
        {
            var vaisseau = new vaisseau(1, 10);
            vaisseau.MoveGauche();
            vaisseau.MoveGauche();
            Assert.Equal(0, vaisseau.X);

            // Two presses past either edge leave the ship at 0 on the left or at width - 1 on the
            // right.
            int bord = System.Console.WindowWidth - 1;
            vaisseau = new vaisseau(bord - 1, 10);
            vaisseau.MoveDroite();
            vaisseau.MoveDroite();
            Assert.Equal(bord, vaisseau.X);
        }
    }
}
