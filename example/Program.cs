// Starts the maze generator on the stand-in engine and runs one typed command a line until quit
// or the end of input.
using System;

Host.Start();
string line;
while ((line = Console.ReadLine()) != null && Host.Command(line))
{
}
