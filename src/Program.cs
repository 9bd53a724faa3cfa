/*
 * Starts a hexagon game: sets type 6, builds its board, then runs Game.
 */
namespace Soliter;

public class Program
{
	public static void Main()
	{
	    Soliter.gametype=6;
		Soliter.BasicSet();
		Soliter.Game();
	}
}
