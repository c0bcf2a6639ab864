using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene, starts a game as the menu's Play button would, then takes typed
/// commands, one a line, and prints what the screen and speakers show after each.
/// </summary>
public static class Program
{
    private static readonly string[] States = { "Idle", "Walk", "Win", "Lose", "Lose Inverse", "Victory", "Show", "Hide" };

    public static void Main(string[] args)
    {
        Scene.Build(args.Length > 0 ? int.Parse(args[0]) : null);
        Scene.Play();
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine($"> {line}");
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine($"error: {e.Message}");
            }
            Print();
        }
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "walk":
                Input.SetAxis("Horizontal", Number(words[1]));
                Input.SetAxis("Vertical", Number(words[2]));
                EngineLoop.Run(Number(words[3]));
                Input.SetAxis("Horizontal", 0);
                Input.SetAxis("Vertical", 0);
                EngineLoop.Step();
                break;
            case "turn":
                // The press lasts one frame; the second after it lets the turn finish.
                Input.SetAxis("Rotate", Number(words[1]));
                EngineLoop.Step();
                Input.SetAxis("Rotate", 0);
                EngineLoop.Run(1);
                break;
            case "wait":
                EngineLoop.Run(Number(words[1]));
                break;
            case "call":
                Call(words[1], words.Skip(2).ToArray());
                break;
            default:
                throw new ArgumentException($"unknown command {words[0]}");
        }
    }

    /// <summary>
    /// Calls a public method of the scene's component of that type, as a button or an animation
    /// event would; an IEnumerator is started as a coroutine.
    /// </summary>
    public static void Call(string call, string[] args)
    {
        var typeName = call[..call.IndexOf('.')];
        var component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().First(c => c.GetType().Name == typeName);
        var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .First(m => m.Name == call[(call.IndexOf('.') + 1)..] && m.GetParameters().Count(p => !p.IsOptional) <= args.Length);
        var parameters = method.GetParameters()
            .Select((p, i) => i < args.Length ? Argument(p.ParameterType, args[i]) : p.DefaultValue).ToArray();
        var result = method.Invoke(component, parameters);
        if (result is IEnumerator routine) component.StartCoroutine(routine);
        else if (method.ReturnType != typeof(void)) Console.WriteLine($"= {result}");
    }

    private static object Argument(Type type, string word)
    {
        if (type == typeof(bool)) return bool.Parse(word);
        if (type == typeof(int)) return int.Parse(word);
        if (type == typeof(float)) return Number(word);
        if (type.IsEnum) return Enum.Parse(type, word);
        if (type == typeof(Vector3))
        {
            var xyz = word.Split(',').Select(Number).ToArray();
            return new Vector3(xyz[0], xyz[1], xyz[2]);
        }
        if (type == typeof(string)) return word;
        // An object of the scene, by name; spaces in it are written as underscores.
        var gameObject = GameObject.Find(word.Replace('_', ' '));
        return typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type).Invoke(gameObject, null);
    }

    /// <summary>
    /// What the screen and speakers show: texts, sprites, the filly, lights, bloom, the rating
    /// machine and the clips playing.
    /// </summary>
    public static void Print()
    {
        var player = Global.GetPlayer();
        Console.WriteLine($"  state {Global.State}, won {GameManager.WonMatchCount}, filly {player.GetFilly().name} " +
                          $"at {player.transform.position} facing {player.transform.eulerAngles.y:0}°, speed {player.Velocity:0.0}, " +
                          $"camera under {GameObject.Find("Camera Rig").transform.parent?.name ?? "-"}");
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled).GroupBy(t => t.transform).Select(g => g.First()))
            Console.WriteLine($"  text {text.name}: \"{text.text.Replace("\n", " ")}\"{(text.color.g < 1 ? " in red" : "")}");
        foreach (var sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.enabled && !s.name.StartsWith("Bulb")))
        {
            var animator = sprite.GetComponent<Animator>() ?? sprite.transform.parent?.GetComponent<Animator>();
            var state = animator ? States.FirstOrDefault(s => animator.GetCurrentAnimatorStateInfo(0).IsName(s)) : null;
            Console.WriteLine($"  sprite {sprite.name} ({sprite.sprite}) at {sprite.transform.position}" +
                              $"{(state != null ? $", {state}" : "")}{(sprite.flipX ? ", flipped" : "")}" +
                              $"{(sprite.color.r < 1 ? ", dark" : "")}{(sprite.material && sprite.material.color.a < 1 ? $", alpha {sprite.material.color.a:0.00}" : "")}");
        }
        foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite))
            Console.WriteLine($"  bonus {image.sprite} {image.fillAmount:0%}");
        var bloom = UnityEngine.Object.FindObjectsOfType<Volume>()[0].sharedProfile.TryGet(out Bloom b) ? b.intensity.value : 0;
        var light = GameObject.Find("Point Light").GetComponent<Light>();
        Console.WriteLine($"  lights {light.intensity}, ambient {RenderSettings.ambientIntensity}, " +
                          $"sun {(GameObject.Find("Directional Light") ? "on" : "off")}, bloom {bloom:0.0}, mixer {AudioMixerSnapshot.LastTaken?.name ?? "-"}");
        var machine = GameObject.Find("Rating Machine");
        Console.WriteLine($"  rating {GameObject.Find("Rating Bar").transform.localScale.y:0.00}, stars " +
                          string.Join(" ", Enumerable.Range(1, 3).Select(i => GameObject.Find($"Star {i}").GetComponent<MeshRenderer>().material)) +
                          $", victory lamp {machine.GetComponent<MeshRenderer>().materials[1]}, bulbs on " +
                          UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Count(s => s.sprite?.name == "Bulb On"));
        var sounds = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => $"{s.clip} ({s.name})");
        Console.WriteLine($"  playing {string.Join(", ", sounds)}");
    }
}
