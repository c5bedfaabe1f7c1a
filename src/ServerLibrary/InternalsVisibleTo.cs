using System.Runtime.CompilerServices;

// The game-server stand-in (stubs/GameServer) reads and writes the packets through the same
// codec; about a hundred packet classes, PacketReader and PacketWriter are internal. The tests send
// the same packets to the stand-in as the client does.
[assembly: InternalsVisibleTo("GameServer")]
[assembly: InternalsVisibleTo("Game.Tests")]
