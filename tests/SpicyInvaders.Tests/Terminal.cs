/*
 * Drives a compiled game program as a player would and lets tests read what it draws, and also
 * clears and reads player rows in the game's MySQL table. Terminal starts the program under
 * `script` so that it gets a 100 × 30 pseudo-terminal. A background task appends everything the
 * program prints to one buffer under a lock. The Attendre methods poll that buffer every 50 ms
 * until a condition holds or 30 seconds pass. Joueurs opens a connection per call with the game's
 * own connection string.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;
using SpaceInvaders;
using Xunit.Sdk;

namespace SpicyInvaders.Tests
{
    // Runs one of the programs in a terminal of 100 columns and 30 rows, as a player would
    sealed class Terminal : IDisposable
    {
        /// <summary>
        /// Keys as a terminal sends them: ANSI cursor sequences for the arrows, a carriage return
        /// for Enter and a lone escape byte for Échap.
        /// </summary>
        public const string Haut = "\x1b[A", Bas = "\x1b[B", Droite = "\x1b[C", Gauche = "\x1b[D", Entree = "\r", Echap = "\x1b";

        private readonly Process process;
        /// <summary>
        /// Holds all output since start and is never trimmed, so an offset returned by Attendre
        /// stays valid as a starting point for later searches.
        /// </summary>
        private readonly StringBuilder sortie = new StringBuilder();

        public Terminal(string programme)
        {
            string dll = Path.Combine(AppContext.BaseDirectory, programme + ".dll");
            // `script -qfc` runs the command in a pseudo-terminal, quietly and flushing after each
            // write, and its record goes to /dev/null. stty fixes the size the child sees, 100
            // columns and 30 rows, and exec makes dotnet replace the shell.
            var info = new ProcessStartInfo("script", new[] { "-qfc", $"stty cols 100 rows 30; exec dotnet '{dll}'", "/dev/null" })
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Gives the child a terminal type for its console output.
            info.Environment["TERM"] = "xterm";
            process = Process.Start(info);
            Task.Run(() =>
            {
                var tampon = new char[4096];
                int lus;
                // Read blocks until the program prints and returns 0 at end of stream, which ends
                // the loop.
                while ((lus = process.StandardOutput.Read(tampon, 0, tampon.Length)) > 0)
                {
                    // The lock is needed because test code reads the buffer from another thread
                    // through Sortie.
                    lock (sortie) sortie.Append(tampon, 0, lus);
                }
            });
        }

        public string Sortie
        {
            // Each read is a fresh snapshot, so two reads in a row can differ in length.
            get { lock (sortie) return sortie.ToString(); }
        }

        public static string Repeter(string touche, int fois) => string.Concat(Enumerable.Repeat(touche, fois));

        public void Envoyer(string touches)
        {
            process.StandardInput.Write(touches);
            process.StandardInput.Flush();
        }

        // The text shown, without the terminal's control sequences
        public static string Texte(string brut) => Regex.Replace(brut, @"\x1b(\[[0-9;?]*[A-Za-z]|[=>])", "").Replace("\r", "");

        // The last screen drawn whole after a Console.Clear()
        public string DerniereImage()
        {
            // The piece after the last clear may still be drawing, so the frame between the last
            // two clears is taken. For example, "A␛[2JB␛[2JC" splits into A, B, C and gives B.
            // With no clear yet, the result is "".
            string[] images = Sortie.Split("\x1b[2J");
            return images.Length < 2 ? "" : Texte(images[images.Length - 2]);
        }

        public void Attendre(Func<bool> condition, string quoi)
        {
            var limite = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.Now > limite)
                {
                    // The failure message carries both the last full frame and all output as text,
                    // for diagnosis.
                    throw new XunitException($"{quoi} n'arrive pas; l'écran: {DerniereImage()} / {Texte(Sortie)}");
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Returns the first offset at or after depuis; callers pass it back as depuis to match
        /// only text printed later. The second search gives the same index as the first because the
        /// buffer is only appended to.
        /// </summary>
        public int Attendre(string texte, int depuis = 0)
        {
            Attendre(() => Sortie.IndexOf(texte, depuis, StringComparison.Ordinal) >= 0, texte);
            return Sortie.IndexOf(texte, depuis, StringComparison.Ordinal);
        }

        /// <summary>
        /// True if the program ended within 15 seconds.
        /// </summary>
        public bool Finit() => process.WaitForExit(15000);

        public void Dispose()
        {
            // Kills the whole tree, script and the dotnet child alike.
            if (!process.HasExited) process.Kill(true);
        }
    }

    // The rows of t_joueur that a test writes, under names of its own
    static class Joueurs
    {
        /// <summary>
        /// The command owns a newly opened connection; callers close commande.Connection themselves
        /// after executing.
        /// </summary>
        private static MySqlCommand Commande(string requete, string pseudo)
        {
            var connexion = new MySqlConnection(new Menu.DatabaseConnection().connectionString);
            connexion.Open();
            var commande = new MySqlCommand(requete, connexion);
            commande.Parameters.AddWithValue("@pseudo", pseudo);
            return commande;
        }

        public static void Effacer(string prefixe)
        {
            // LIKE with prefix + "%" deletes every player whose name starts with the prefix.
            using var commande = Commande("DELETE FROM t_joueur WHERE jouPseudo LIKE @pseudo", prefixe + "%");
            commande.ExecuteNonQuery();
            commande.Connection.Close();
        }

        public static object Points(string pseudo)
        {
            using var commande = Commande("SELECT jouNombrePoints FROM t_joueur WHERE jouPseudo = @pseudo", pseudo);
            // ExecuteScalar gives the first column of the first row, or null when no row matches,
            // so a missing player just fails an Equals check.
            object points = commande.ExecuteScalar();
            commande.Connection.Close();
            return points;
        }
    }
}
