// Stands in for the game's own web server (a plain local stand-in, not a rebuild of it).
// Start: dotnet run --project stubs/GameServer [-- --port N | --urls URL]
// Settings: GAME_SERVER_PORT (default 49787), GAME_SERVER_VERSION (default "1.6.5").

int port = GameServerApp.ReadPort(args);
if (port <= 0)
{
	Console.Error.WriteLine("Invalid port: use --port N or GAME_SERVER_PORT with N in 1..65535.");
	return 2;
}

var app = GameServerApp.Build(port, args);
app.Run();
return 0;
