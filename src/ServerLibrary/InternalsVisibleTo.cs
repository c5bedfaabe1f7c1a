using System.Runtime.CompilerServices;

// The game-server stand-in (stubs/GameServer) reads and writes the packets through the same
// codec; about a hundred packet classes, PacketReader and PacketWriter are internal. The job
// tests send those packets through the client's ClientNetwork.
[assembly: InternalsVisibleTo("GameServer")]
[assembly: InternalsVisibleTo("Game.Tests")]
