/*
 * Runs an endless console game loop in which arrow keys move a player ship along one row while an
 * enemy bounces back and forth along another. All state lives in static fields shared by the loop,
 * the enemy update and the drawing. Each frame reads at most one key, moves the enemy, then clears
 * and redraws a 12-row grid.
 */
using System;
using System.Threading;
namespace Spicy_Test
{
    class Program
    {
        static int screenWidth = 40; // Screen Width
        static int playerX = 18; // Spaceship Position in X
        static int playerY = 8; // Spaceship Position in Y
        static int enemyX = 18; // Enemy Position in X
        static int enemyY = 2; // Enemy Position in Y
        static bool movingRight = true; // Enemy is moving to the right
        static void Main(string[] args)
        {
            Console.CursorVisible = false;
            bool shouldFire = false;

            while (true)
            {
                // Checking KeyAvailable first keeps ReadKey from blocking, so the enemy keeps
                // moving when no key is pressed.
                if (Console.KeyAvailable)
                {
                    ConsoleKeyInfo key = Console.ReadKey();
                    // The bounds checks keep playerX within 0 to WindowWidth - 1.
                    if (key.Key == ConsoleKey.LeftArrow && playerX > 0)
                    {
                        playerX--; // Move Player
                    }
                    else if (key.Key == ConsoleKey.RightArrow && playerX < Console.WindowWidth - 1)
                    {
                        playerX++;
                    }
                    else if (key.Key == ConsoleKey.Spacebar)
                    {
                    }
                }
                UpdateEnemyPosition();
                // The two sleeps give each frame roughly 140 ms.
                Thread.Sleep(15);
                DrawGame();
                Thread.Sleep(125);
            }
        }
        private static void UpdateEnemyPosition()
        {
            // The edge is tested before stepping, so the enemy reverses in the same frame; with
            // width 40, at 39 it steps to 38.
            if (enemyX == Console.WindowWidth - 1)
            {
                movingRight = false;
            }
            else if (enemyX == 0)
            {
                movingRight = true;
            }

            if (movingRight)
            {
                enemyX++; // move right
            }
            else
            {
                enemyX--; // moves left
            }
        }
        private static void DrawGame()
        {
            Console.CursorVisible = false;
            Console.Clear();

            // The 12 rows cover both the player row 8 and the enemy row 2.
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < Console.WindowWidth; j++)
                {
                    // The player is tested first, so it wins if both share a cell.
                    if (i == playerY && j == playerX)
                    {
                        Console.Write("▲");
                    }
                    else if (j == enemyX && i == enemyY)
                    {
                        // Props
                        Console.Write(" \u25a0");
                        Console.Write(" \u25a0");
                        Console.Write(" \u25a0");
                    }
                    else
                    {
                        Console.Write(" ");
                    }
                }
                Console.WriteLine();
            }

        }
    }
}
