using System;

// Reads one command a line until "quit" or the end of input, and prints the screen after each.
var game = new Game();
Console.Write(game.Run("wait 0"));
string line;
while ((line = Console.ReadLine()) != null) {
    if (line.Trim().Length == 0) {
        continue;
    }
    try {
        Console.Write(game.Run(line));
    } catch (CommandException e) {
        Console.WriteLine(e.Message);
    }
    if (line.Trim() == "quit") {
        break;
    }
}
