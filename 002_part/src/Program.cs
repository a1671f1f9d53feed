/*
 * Runs a console menu moved through with the arrow keys, where Enter sends the highlighted entry
 * to PerformAction and the last entry ends the program. The play entry runs a frame loop that
 * reads a key if one is waiting, moves the enemy one column, then redraws the whole grid. Player
 * and enemy positions live in static fields shared by these methods, so they carry over from one
 * game to the next. The highscore entry opens a MySQL connection and prints every row of the
 * players table.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;

namespace JallaRia
{
    class Program
    {
        static void Main(string[] args)

        {
            // PerformAction switches on the position in this array, and the quit check uses the
            // last position, so the order of entries decides what each one does.
            string[] menuItems = { "1. Jouer", "2. Options ", "3. Highscore", "4. Résultats", "5. Quitter" };
            int selectedIndex = 0;

            while (true)
            {
                Console.Clear();
                Console.WriteLine("----------------- ");
                Console.WriteLine("Spicy Invader  II ");
                Console.WriteLine("----------------- ");

                for (int i = 0; i < menuItems.Length; i++)
                {
                    if (i == selectedIndex)
                    {
                        Console.ForegroundColor = ConsoleColor.White;
                        Console.BackgroundColor = ConsoleColor.DarkMagenta;
                    }
                    else
                    {
                        Console.ForegroundColor = ConsoleColor.Gray;
                        Console.BackgroundColor = ConsoleColor.Black;
                    }

                    Console.WriteLine(menuItems[i]);
                }

                Console.ResetColor();

                ConsoleKeyInfo keyInfo = Console.ReadKey();

                if (keyInfo.Key == ConsoleKey.UpArrow)
                {
                    // Adding the length before the modulo keeps the result non-negative: from 0 it
                    // gives (0 - 1 + 5) % 5 = 4, wrapping to the last entry.
                    selectedIndex = (selectedIndex - 1 + menuItems.Length) % menuItems.Length;
                }
                else if (keyInfo.Key == ConsoleKey.DownArrow)
                {
                    // From the last entry, (4 + 1) % 5 = 0 wraps back to the top.
                    selectedIndex = (selectedIndex + 1) % menuItems.Length;
                }
                else if (keyInfo.Key == ConsoleKey.Enter)
                {
                    if (selectedIndex == menuItems.Length - 1)
                    {
                        // Quitter
                        break;
                    }

                    // Acciones para cada opción
                    PerformAction(selectedIndex);
                    // Holds the action's output on screen until a key is pressed, since the next
                    // loop pass clears the console.
                    Console.ReadKey();
                }
            }
        }
        private static int screenWidth = 40;
        /// <summary>
        /// Column and row in the grid DrawGame paints; rows 8 and 2 fall inside its 12 drawn rows.
        /// </summary>
        private static int playerX = 18;
        private static int playerY = 8;
        private static int enemyX = 18;
        private static int enemyY = 2;
        /// <summary>
        /// Flipped by UpdateEnemyPosition when the enemy reaches either edge.
        /// </summary>
        private static bool movingRight = true;
        static void PerformAction(int option)
        {
            switch (option)
            {
                case 0:
                    Console.Clear();
                    SpicyInvaders();
                    break;
                case 1:
                    Console.Clear();
                    Console.WriteLine("");
                    break;
                case 2:
                    Console.Clear();
                    Highscore();
                    break;
                case 3:
                    Console.Clear();
                    Console.WriteLine("");
                    break;
            }
        }

        /// <summary>
        /// Reads the id, nickname and points columns by name from each row. An empty table and any
        /// exception both end in a one-line error message.
        /// </summary>
        static void Highscore()
        {
            string connectionString = "Server=localhost;Port=6033;Database=db_space_invaders;UserId=root;Password=YOUR_PASSWORD;";
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                try
                {
                    connection.Open();

                    string query = "SELECT * FROM t_joueur";
                    using (MySqlCommand command = new MySqlCommand(query, connection))
                    {
                        using (MySqlDataReader reader = command.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    int id = reader.GetInt32("idJoueur");
                                    string nickname = reader.GetString("jouPseudo");
                                    int score = reader.GetInt32("jouNombrePoints");
                                    Console.WriteLine(string.Format("ID: {0}, Nickname: {1}, Score: {2}", id, nickname, score));

                                }
                            }
                            else
                            {
                                Console.WriteLine("Erreur");
                            }
                        }
                    }
                }

                catch (Exception)
                {
                    Console.WriteLine("Erreur ");
                }
            }
        }

        static void SpicyInvaders()
        {
            Console.WriteLine("Realizando la acción de la Opción 3");
            Console.CursorVisible = false;

            while (true)
            {
                // Checking first keeps the loop from blocking, so the enemy keeps moving while no
                // key is pressed.
                if (Console.KeyAvailable)
                {
                    ConsoleKeyInfo keyInfo = Console.ReadKey();
                    // The bounds keep playerX between 0 and WindowWidth - 1; arrow presses at an
                    // edge are ignored.
                    if (keyInfo.Key == ConsoleKey.LeftArrow && playerX > 0)
                    {
                        playerX--;
                    }
                    else if (keyInfo.Key == ConsoleKey.RightArrow && playerX < Console.WindowWidth - 1)
                    {
                        playerX++;
                    }
                    else if (keyInfo.Key == ConsoleKey.Spacebar)
                    {
                        // disparar
                    }
                    else if (keyInfo.Key == ConsoleKey.Escape)
                    {
                        // The static positions are not reset, so the next game starts where this
                        // one stopped.
                        return;
                    }
                }
                UpdateEnemyPosition();
                System.Threading.Thread.Sleep(15);
                // ralentir  la position du vaisseaux 

                DrawGame();
                // With the earlier 15 ms pause, each frame takes at least about 140 ms.
                System.Threading.Thread.Sleep(125);
            }
        }






        static void UpdateEnemyPosition()
        {
            // Equality works because the enemy moves exactly one column per frame. With a width of
            // 80 it turns at column 74, and the same frame moves it back to 73.
            if (enemyX == Console.WindowWidth - 6)
            {
                movingRight = false;
            }
            else if (enemyX == 0)
            {
                movingRight = true;
            }

            if (movingRight)
            {
                enemyX++;
            }
            else
            {
                enemyX--;
            }
        }


        static void DrawGame()
        {
            Console.CursorVisible = false;
            Console.Clear();

            // Writes 12 rows of WindowWidth cells with no newlines, relying on the console to wrap
            // at the window width. The player check comes first, so it wins if both share a cell.
            for (int y = 0; y < 12; y++)
            {
                for (int x = 0; x < Console.WindowWidth; x++)
                {
                    if (y == playerY && x == playerX)
                    {
                        Console.Write("▲");
                    }
                    else if (x == enemyX && y == enemyY)
                    {
                        // The enemy is drawn as three space-and-square pairs, six characters
                        // starting at enemyX.
                        Console.Write(" ■");
                        Console.Write(" ■");
                        Console.Write(" ■");
                    }
                    else
                    {
                        Console.Write(" ");
                    }
                }
            }
        }
    }
}
