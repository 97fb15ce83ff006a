/*
 * The text host, a stand-in for the Android phone: starts the app's launcher activity and shows
 * each page as text, taking one command a line (type TEXT, enter, tap TEXT, pick N, refresh,
 * back, quit); while a dialog is open, the line answers it.
 */
using System;
using Host;

using (var phone = new Phone())
{
    phone.Start();
    phone.Show();
    while (!phone.Closed)
    {
        Console.Write("> ");
        var line = Console.ReadLine();
        if (line == null)
            break;
        if (Console.IsInputRedirected)
            Console.WriteLine(line);
        phone.Do(line.Trim());
        if (!phone.Closed)
            phone.Show();
    }
}
