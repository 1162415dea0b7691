using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the example program: a fresh data folder, the output captured, commands typed as a user would.
public sealed class Run : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	public Run(params string[] _commands)
	{
		Directory.CreateDirectory(this.DataPath);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", this.DataPath);
		Console.SetOut(this.output);
		Program.Start();
		this.Do(_commands);
	}

	public string Output { get { return this.output.ToString(); } }

	// Output printed from here on, for the next commands.
	public string Do(params string[] _commands)
	{
		int from = this.output.GetStringBuilder().Length;
		foreach (string command in _commands)
			Program.Execute(command);
		return this.Output.Substring(from);
	}

	// The program started again on the same saved data.
	public void Restart(params string[] _commands)
	{
		Program.Start();
		this.Do(_commands);
	}

	public GameObject Find(string _name)
	{
		return Program.Find(_name);
	}

	public T Get<T>(string _name) where T : Component
	{
		return Program.Find(_name).GetComponent<T>();
	}

	public string Text(string _name)
	{
		return this.Get<UnityEngine.UI.Text>(_name).text;
	}

	public bool Active(string _name)
	{
		return Program.Find(_name).activeInHierarchy;
	}

	public RunbotSaveGame Save { get { return Blackboard.Instance.saveData; } }

	public void Dispose()
	{
		Console.SetOut(this.console);
		Engine.Reset();
		Directory.Delete(this.DataPath, true);
	}
}
