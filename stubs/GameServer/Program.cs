// Stands in for the game's own web server (a plain local stand-in, not a rebuild of it).
// Start: dotnet run --project stubs/GameServer [-- --port N]
// Settings: GAME_SERVER_PORT (default 49787), GAME_SERVER_VERSION (default "1.6.5").

GameServerApp.Build(GameServerApp.ReadPort(args)).Run();
