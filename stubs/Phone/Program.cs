// The phone stand-in's program: starts the app on the phone, prints the screen and takes the user's commands.
using Phone;

var options = new PhoneOptions();
for (var i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--data": options.DataDir = args[++i]; break;
        case "--signed-in": options.SignedIn = true; break;
        case "--token": options.Token = args[++i]; options.SignedIn = true; break;
        default: Console.Error.WriteLine("usage: Phone [--data <dir>] [--signed-in] [--token <t>]"); return 2;
    }
}

var phone = Phone.Phone.Start(options);
Console.WriteLine(phone.Screen());
Console.WriteLine("> commands: tap N|label, type N|label text, switch N, time N HH:mm, date N yyyy-MM-dd, refresh, back, resume, offline, online, push-received k=v ..., push-tapped [--cold] k=v ..., screen, quit");
while (Console.ReadLine() is { } line)
{
    var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    var rest = string.Join(' ', words.Skip(1));
    int? number = words.Length > 1 && int.TryParse(words[1], out var n) ? n : null;
    var after = string.Join(' ', words.Skip(2));
    Dictionary<string, string> Data() => words.Skip(1).Where(w => w.Contains('=')).Select(w => w.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
    try
    {
        switch (words[0])
        {
            case "quit": phone.Stop(); return 0;
            case "tap": if (number is { } t) phone.Tap(t); else phone.Tap(rest); break;
            case "type": phone.Type(number ?? throw new ArgumentException("type N text"), after); break;
            case "switch": if (number is { } s) phone.Switch(s); else phone.Switch(rest); break;
            case "time": phone.PickTime(number ?? throw new ArgumentException("time N HH:mm"), after); break;
            case "date": phone.PickDate(number ?? throw new ArgumentException("date N yyyy-MM-dd"), after); break;
            case "refresh": phone.Refresh(); break;
            case "back": phone.Back(); break;
            case "resume": phone.Resume(); break;
            case "offline": phone.Offline(); break;
            case "online": phone.Online(); break;
            case "push-received": phone.PushReceived(Data()); break;
            case "push-tapped": phone.PushTapped(Data(), words.Contains("--cold")); break;
            case "screen": break;
            default: Console.WriteLine($"? {words[0]}"); continue;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine($"! {e.Message}");
        continue;
    }
    Console.WriteLine(phone.Screen());
}
phone.Stop();
return 0;
