using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program as the start command does, with PlayerPrefs of its own.</summary>
public abstract class Play : IDisposable
{
    readonly StringWriter log = new StringWriter();

    protected Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "archery-test-prefs.txt"));
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1f;
        Engine.PointerUp();
        Engine.errors.Clear();
        Console.SetOut(log);
    }

    public void Dispose() => Assert.Empty(Engine.errors);

    protected string Log => log.ToString();

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines) Player.Run(line);
    }

    protected static GameManager Gm => UnityEngine.Object.FindObjectOfType<GameManager>();

    protected static Control Controller => UnityEngine.Object.FindObjectOfType<Control>();

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>A fast upward swipe after a sideways drag of dx pixels.</summary>
    protected static void Shoot(float dx) => Do("down 540 300", $"move {540 + dx} 300", $"move {540 + dx} 500", "up");

    /// <summary>Shoots at a point: the arrow flies at twice the angle it is turned by, and a drag
    /// of one unit (192 pixels) turns it by maxAngle.</summary>
    protected static void ShootAt(Vector3 point)
    {
        Vector3 from = Controller.curArrow.transform.position;
        float flight = MathF.Atan2(point.x - from.x, point.y - from.y) * Mathf.Rad2Deg;
        Shoot(flight / 2f / Controller.maxAngle * 192f);
    }

    /// <summary>The arrow's turn in degrees, positive to the right.</summary>
    protected static float Turn(ArrowData arrow)
    {
        float z = arrow.transform.eulerAngles.z;
        return z > 180f ? 360f - z : -z;
    }
}
