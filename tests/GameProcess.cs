/*
 * Runs the example game or the test server as a child dotnet process taken from the build folder
 * next to the tests, and talks to it over redirected standard input and output. A command is one
 * line written to stdin. ReadUntil then gathers stdout lines up to one that starts with a marker:
 * "> done" for the game, "listening" for the server. Both factories return only after the first
 * marker has arrived, so callers can Send at once. Dispose kills the process tree and releases the
 * handle.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

// Starts the example (the game, as a player starts it) or the stand-in server as a separate process.
public sealed class GameProcess : IDisposable
{
    static readonly string Root = FindRoot();
    /// <summary>
    /// BaseDirectory ends in a separator, so TrimEnd makes DirectoryInfo name the framework folder
    /// itself, and its parent is the build configuration: bin/Debug/net10.0/ gives Debug, and the
    /// child is run from that same configuration.
    /// </summary>
    static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;

    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    public readonly string Folder;
    public string Url { get; private set; }

    GameProcess(string project, string arguments, string folder)
    {
        // With no folder given, a new temp directory is made, and it becomes the process's working
        // directory.
        Folder = folder ?? Directory.CreateTempSubdirectory("game").FullName;
        // For "example/Example" this is the root, then example/bin/Debug/net10.0/Example.dll.
        var dll = Path.Combine(Root, Path.GetDirectoryName(project), "bin", Configuration, "net10.0", Path.GetFileName(project) + ".dll");
        var info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments)
        {
            WorkingDirectory = Folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        process = Process.Start(info);
    }

    // The game: a fresh working folder is a new user; pass the folder of an earlier start to keep its progress.
    public static GameProcess Game(string arguments = "--seed 1", string folder = null)
    {
        var game = new GameProcess("example/Example", arguments, folder);
        game.ReadUntil("> done");
        return game;
    }

    public static GameProcess Server()
    {
        // Binding to port 0 lets the system choose a free port, which is released again so the
        // server process can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var server = new GameProcess("stubs/Server/Server", port.ToString(), null);
        server.ReadUntil("listening");
        server.Url = "http://127.0.0.1:" + port;
        return server;
    }

    // Sends one command line and returns what the game printed for it.
    public string Send(string command)
    {
        process.StandardInput.WriteLine(command);
        return ReadUntil("> done");
    }

    public string ReadUntil(string end)
    {
        // The buffer is cleared first, so the text returned covers only this call and ends with
        // the marker line.
        output.Clear();
        var read = process.StandardOutput.ReadLineAsync();
        // Each line gets up to 60 seconds. A timeout and the end of the stream (a null line) both
        // fall through to the TimeoutException, which carries everything read so far.
        while (read.Wait(TimeSpan.FromSeconds(60)) && read.Result != null)
        {
            output.AppendLine(read.Result);
            if (read.Result.StartsWith(end))
                return output.ToString();
            read = process.StandardOutput.ReadLineAsync();
        }
        throw new TimeoutException("no '" + end + "' after:\n" + output);
    }

    public void Dispose()
    {
        // Kill(true) also ends any processes the child started.
        if (!process.HasExited)
            process.Kill(true);
        process.Dispose();
    }

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "example", "Example.csproj")))
            dir = dir.Parent;
        return dir.FullName;
    }
}
