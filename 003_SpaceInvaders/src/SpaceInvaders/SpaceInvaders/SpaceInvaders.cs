/*
 * A console game with one enemy, one ship and at most one shot, reached through a looping text
 * menu. Menu.Start redraws the options on each key press. On Enter it calls PerformAction, which
 * for the play entry builds an ennemi and a vaisseau, runs jeu.Start until Escape, then saves the
 * name and score through the nested DatabaseConnection. Each game frame reads input, moves the
 * enemy and then the shot, redraws the whole field and sleeps 90 ms. The highscore entry reads the
 * five best rows back from the same table.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SpaceInvaders
{
    /// <summary>
    /// Enemy that sweeps sideways across the window and steps down one row each time it turns at an
    /// edge.
    /// </summary>
    public class ennemi
    {
        public int X;
        public int Y;
        public bool MoveDroite; 
        public bool MoveDown;
        
        public ennemi(int x, int y)
        {
            X = x;
            Y = y;
            MoveDroite = true;
            // MoveDown starts true, so the first step also drops a row: from (18,0) the first call
            // gives (19,1).
            MoveDown = true;
        }

        /// <summary>
        /// Advances one cell per call. The right-edge test is an exact match on WindowWidth - 6,
        /// six columns short of the edge, matching the six-character string Draw prints. With an
        /// 80-column window, X reaching 74 flips the direction, so that call moves to 73 and drops
        /// one row. MoveDown is cleared after each drop, so only turning steps descend.
        /// </summary>
        public void positionNouvelle()
        {
            if (X == Console.WindowWidth - 6)
            {
                MoveDroite = false;
                MoveDown = true;
            }
            else if (X == 0)
            {
                MoveDroite = true;
                MoveDown = true;
            }

            if (MoveDroite)
            {
                X++;
            }
            else
            {
                X--;
            }

            if (MoveDown)
            {
                Y++;
                MoveDown = false;
            }
        }
    }

    /// <summary>
    /// Holds one game's state and runs its frame loop; score is public so the caller can read it
    /// after Start returns.
    /// </summary>
    public class jeu
    {
        private ennemi _ennemi;
        private vaisseau _vaisseau;
        private tir _tir;

        public int score = 0;
        private bool partieEnCours = true;

        public jeu(ennemi ennemi, vaisseau vaisseau)
        {
            _ennemi = ennemi;
            _vaisseau = vaisseau;
        }

        /// <summary>
        /// Blocks until Escape clears partieEnCours. Each pass updates, redraws and sleeps 90 ms,
        /// about eleven frames a second, so everything moves one cell per frame.
        /// </summary>
        public void Start()
        {
            Console.CursorVisible = false;
            while (partieEnCours)
            {
                
                Update();
                Draw();
                Thread.Sleep(90);
            }

        }

        /// <summary>
        /// Input is handled before the shot moves, so a shot fired from a ship on row 10 is created
        /// at row 9 and first drawn at row 8.
        /// </summary>
        private void Update()
        {
            GérerEntrée();

            _ennemi.positionNouvelle();

            MettreAJourTir();
        }

        /// <summary>
        /// Drains every pending key without blocking, so presses queued during the sleep are all
        /// applied in one frame; unlisted keys are read and dropped.
        /// </summary>
        private void GérerEntrée()
        {

            while (Console.KeyAvailable)
            {
                ConsoleKeyInfo keyInfo = Console.ReadKey(true);

                switch (keyInfo.Key)
                {
                    case ConsoleKey.LeftArrow:
                        _vaisseau.MoveGauche();
                        break;
                    case ConsoleKey.RightArrow:
                        _vaisseau.MoveDroite();
                        break;
                    case ConsoleKey.Spacebar:
                        InitiateProjectile();
                        break;
                    case ConsoleKey.Escape:
                        partieEnCours = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Only one shot exists at a time: a new one is made only when there is none or the last
        /// one is inactive. It starts one column right of the ship, clamped to the last column, and
        /// one row above.
        /// </summary>
        private void InitiateProjectile()
        {
            if (_tir == null || _tir.tirActivé == false)
            {
                _tir = new tir(Math.Min(_vaisseau.X + 1, Console.WindowWidth - 1), _vaisseau.Y - 1);
                _tir.tirActivé = true;
            }
        }
        
        /// <summary>
        /// Moves the active shot up a row and then tests for a hit. Turning it off once Y goes
        /// below 0 keeps Draw from passing a negative row to SetCursorPosition. A hit needs the
        /// enemy's row and X from enemy X to X + 6: with the enemy at X 20, a shot at X 23 on that
        /// row adds a point and is retired.
        /// </summary>
        private void MettreAJourTir()
        {
            if (_tir != null && _tir.tirActivé)
            {
                _tir.Y--;
                if (_tir.Y < 0)
                {
                    _tir.tirActivé = false;
                }

                if (_tir.Y == _ennemi.Y)
                {
                    if (_tir.X >= _ennemi.X && _tir.X <= _ennemi.X + 6)
                    {
                        score++;
                        _tir.tirActivé = false;
                    }
                }
            }
        }

        /// <summary>
        /// Repaints from scratch: 16 rows of exactly WindowWidth characters with no newlines, so
        /// each full row wraps onto the next line. The ship is tested first and wins if it shares a
        /// cell with the enemy's start.
        /// </summary>
        private void Draw()
        {
            Console.Clear();
            Console.CursorVisible = false;
            

            for (int ligne = 0; ligne < 16; ligne++)
            {
                for (int colonne = 0; colonne < Console.WindowWidth; colonne++)
                {
                    if (ligne == _vaisseau.Y && colonne == _vaisseau.X)
                    {
                        Console.ForegroundColor = ConsoleColor.DarkMagenta;
                        Console.Write("▲");
                    }
                    else if (colonne == _ennemi.X && ligne == _ennemi.Y)
                    {
                        Console.ForegroundColor = ConsoleColor.DarkRed;
                        Console.Write(" ■ ■ ■");
                        // The enemy text spans several cells, so the column counter is pushed
                        // ahead; with the loop's own increment it moves five columns in all.
                        colonne += 4;
                    }
                    else
                    {
                        Console.Write(" ");
                    }
                }
            }

            // Shot and score are written last, at fixed cursor positions over the grid already
            // drawn.
            if (_tir != null && _tir.tirActivé)
            {
                Console.SetCursorPosition(_tir.X, _tir.Y);
                Console.Write("|");
            }

            Console.SetCursorPosition(50,0);
            Console.Write($"Score: {score}");

        }
        
    }

    /// <summary>
    /// Text menu with wraparound selection; Start returns only when Enter is pressed on the last
    /// entry.
    /// </summary>
    public class Menu
    {
        
        private string[] menuOptions = new string[0];
        private int selectedOption = 0;

        public Menu()
        {
            menuOptions = new[]
            {
                "  1. Jouer     ",
                "  2. Options   ",
                "  3. Highscore ",
                "  4. Résultats ",
                "  5. Quitter   "
            };
            selectedOption = 0;
        }

        public void Start()
        {
            while (true)
            {
                Console.CursorVisible = false;
                Console.BackgroundColor = ConsoleColor.DarkMagenta;
                Console.Clear();
                Console.BackgroundColor = ConsoleColor.White;
                Console.ForegroundColor = ConsoleColor.DarkMagenta;
                Console.WriteLine("-----------------");
                Console.WriteLine("Spicy Invader  II");
                Console.WriteLine("-----------------");
                for (int i = 0; i < menuOptions.Length; i++)
                {
                    if (i == selectedOption)
                    {
                        Console.ForegroundColor = ConsoleColor.White;
                        Console.BackgroundColor = ConsoleColor.DarkMagenta;
                    }
                    else
                    {
                       
                        Console.ForegroundColor = ConsoleColor.Gray;
                        Console.BackgroundColor = ConsoleColor.Black;
                    }
                    Console.WriteLine(menuOptions[i]);
                }
                Console.ResetColor();

                var keyInfo = Console.ReadKey();

                if (keyInfo.Key == ConsoleKey.UpArrow)
                {
                    // Adding the length before the modulo keeps the index non-negative: from 0
                    // with five entries, (0 - 1 + 5) % 5 = 4.
                    selectedOption = (selectedOption - 1 + menuOptions.Length) % menuOptions.Length;
                }
                else if (keyInfo.Key == ConsoleKey.DownArrow)
                {
                    selectedOption = (selectedOption + 1) % menuOptions.Length;
                }
                else if (keyInfo.Key == ConsoleKey.Enter)
                {
                    // Leaving the loop here makes Start return, and Main then ends.
                    if (selectedOption == menuOptions.Length - 1)
                    {
                        
                        break;
                    }

                    PerformAction(selectedOption);

                    
                    // Waits for a key so the action's output stays visible until the next pass
                    // clears the screen.
                    Console.ReadKey();
                }
            }
        }
        
        /// <summary>
        /// Each method opens its own connection in a using block, which closes it when the block
        /// ends. MySqlException is caught and printed, not thrown; other exception types still
        /// propagate.
        /// </summary>
        public class DatabaseConnection
        {
            public string connectionString = "Server=localhost;Port=6033;Database=db_space_invaders;User Id=root;Password=YOUR_PASSWORD;";
            public void TestConnection()
            {
                using (MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(connectionString))
                {
                    try
                    {
                        conn.Open();
                        Console.WriteLine("Connexion OK");
                    }
                    catch (MySql.Data.MySqlClient.MySqlException ex)
                    {
                        Console.WriteLine("Erreur " + ex.Message);
                    }
                }
            }

            /// <summary>
            /// Returns up to five (name, points) pairs, highest first. After a MySQL error it
            /// returns the rows read before the failure, possibly none.
            /// </summary>
            public List<(string, int)> GetTop5Highscores()
            {
                var highscores = new List<(string, int)>();

                using (var connection = new MySql.Data.MySqlClient.MySqlConnection(connectionString))
                {
                    try
                    {
                        connection.Open();

                        string query = "SELECT jouPseudo, jouNombrePoints FROM t_joueur ORDER BY jouNombrePoints DESC LIMIT 5";
                        var cmd = new MySql.Data.MySqlClient.MySqlCommand(query, connection);

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string playerName = reader.GetString(0);
                                int score = reader.GetInt32(1);
                                highscores.Add((playerName, score));
                            }
                        }

                    }
                    catch (MySql.Data.MySqlClient.MySqlException ex)
                    {
                        Console.WriteLine("Erreur " + ex.Message);
                    }
                }

                return highscores;
            }
            
            public void SaveScore(string playerName, int score)
            {
                using (var connection = new MySql.Data.MySqlClient.MySqlConnection(connectionString))
                {
                    try
                    {
                        connection.Open();

                        string insertQuery = "INSERT INTO t_joueur (jouPseudo, jouNombrePoints) VALUES (@playerName, @score)";
                        var cmd = new MySql.Data.MySqlClient.MySqlCommand(insertQuery, connection);
                        // Name and score are bound as parameters, so the typed name is sent as a
                        // value, not spliced into the SQL text.
                        cmd.Parameters.AddWithValue("@playerName", playerName);
                        cmd.Parameters.AddWithValue("@score", score);

                        cmd.ExecuteNonQuery();

                    }
                    catch (MySql.Data.MySqlClient.MySqlException ex)
                    {
                        Console.WriteLine("Erreur " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the entry chosen by index, with a new DatabaseConnection for each call.
        /// </summary>
        private static void PerformAction(int option)
        {
            DatabaseConnection dbConnection = new DatabaseConnection();

            switch (option)
            {
                case 0: //Jouer
                   
                    // The name is read before play; jeu.Start blocks until Escape, and only then
                    // is the score saved under this name.
                    Console.Write("Ingrese su nombre: ");
                    string playerName = Console.ReadLine();

                   
                    Console.Clear();
                    Console.BackgroundColor = ConsoleColor.White;
                    
                    // The ship starts on row 10, inside the 16 rows Draw paints, with the enemy on
                    // the top row at the same column.
                    ennemi ennemi = new ennemi(18, 0);
                    vaisseau vaisseau = new vaisseau(18, 10);

                    jeu jeu = new jeu(ennemi, vaisseau);
                    jeu.Start();
                   
                    int score = jeu.score;

                    
                    dbConnection.SaveScore(playerName, score);
                    
                    break;
                case 1: //options
                    Console.Clear();
                    Console.WriteLine("");
                    break;
                case 2: //highscores
                   
                    Console.Clear();
                    Console.BackgroundColor = ConsoleColor.Magenta;
                    // If the query failed or the table is empty, nothing is printed between the
                    // heading and the prompt.
                    var highscores = dbConnection.GetTop5Highscores();
                    Console.WriteLine("------- Highscores -------");
                    foreach (var entry in highscores)
                    {
                        
                        string entryName = entry.Item1;
                        int entryScore = entry.Item2;
                        
                        Console.WriteLine($"{entryName}: {entryScore}");
                    }

                    Console.WriteLine("\nAppuyez sur une touche pour retourner au menu");
                   
                    break;
                case 3: //resultat

                    Console.Clear();
                    Console.WriteLine("");
                    break;
                case 4: //Quitter

                    while (true)
                    {
                        ConsoleKeyInfo keyInfo = Console.ReadKey();

                        if (keyInfo.Key == ConsoleKey.Q)
                        {

                            Environment.Exit(0);

                        }
                    }
            }
        }
       
    }

    /// <summary>
    /// Shot position and active flag; jeu moves and reads these fields directly.
    /// </summary>
    public class tir   
    {
        public int X;
        public int Y;
        public bool tirActivé = false;

        public tir(int x, int y)
        {
            X = x;
            Y = y;
        }

        public void action()
        {
            if (tirActivé)
                Y = Y - 1;
        }
    }

    public class vaisseau
    {
        public int X;
        public int Y;

        public vaisseau(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Each move is clamped, so X stays within 0 to WindowWidth - 1.
        /// </summary>
        public void MoveGauche()
        {
            if (X > 0)
            {
                X--;
            }
        }

        public void MoveDroite()
        {
            if (X < Console.WindowWidth - 1)
            {
                X++;
            }
        }
    }
    
    
}
