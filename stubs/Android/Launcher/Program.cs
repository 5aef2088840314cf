// Stand-in for the Android host's start: it hands the app's assembly to the console device, which
// starts the MainLauncher activity and reads commands from standard input.
Android.Host.Device.Run(System.Reflection.Assembly.Load("TaldeLio.Android"), System.Console.In);
