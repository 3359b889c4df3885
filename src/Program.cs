/*
 * Starts the program by creating a Demo and running it until it exits.
 */
namespace cyvania
{
	static class Program
	{
		static void Main()
		{
			new Demo().Run();
		}
	}
}
