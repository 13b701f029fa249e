using System;
using Examples.Level01;

// Plays Level01 from GameStart, reading commands from standard input, one a line:
// click NAME | click X Y | wait SECONDS.
var host = new Level01Host();
host.Changes();
Console.WriteLine("flow: " + host.FlowState());
string line;
while ((line = Console.ReadLine()) != null)
{
    var output = host.Execute(line);
    if (output.Length > 0) Console.WriteLine(output);
}
