// Stand-in for the native relay server: starts the plugin host as that server would. Arguments: [modsFolder] [entityCount].
using System;
using RelayServer;

var modsFolder = args.Length > 0 && args[0].Length > 0 ? args[0] : null;
var entityCount = args.Length > 1 ? int.Parse(args[1]) : 3;

using var server = new NativeServer();
var pointers = server.Start(modsFolder);
Console.WriteLine($"Host returned TickSystems={(pointers.TickSystems != 0 ? "set" : "zero")}, " +
                  $"PostCreateEntityInit={(pointers.PostCreateEntityInit != 0 ? "set" : "zero")}");

server.CreateEntities(entityCount);
server.Print("After creation and post-create init:");
server.Tick(3);
server.Print("After 3 ticks:");
server.IteratePositions();
var centre = server.SingleQuery();
server.DoubleQuery();
server.Print("After the interop checks:");
Console.WriteLine($"Single query centre: {centre}");
