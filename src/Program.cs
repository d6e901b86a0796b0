/*
 * Loads the STS2 assembly by name and prints its full name.
 */
using System;
using System.Reflection;

public static class Program
{
    public static void Test()
    {
        Assembly sts = Assembly.Load("STS2");
        Console.WriteLine(sts.FullName);
    }
}
