/*
 * Entry point that builds the menu and hands control to its loop.
 */
using SpaceInvaders;

namespace JallaRia
{
    class Program
    {
        static void Main(string[] args)
        {

            Menu menu = new Menu();
            menu.Start();
            
        }
    }
}
