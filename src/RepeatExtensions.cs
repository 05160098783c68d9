/*
 * Runs an action count times; zero or negative counts never run it.
 */
using System;

public static class RepeatExtensions {
    public static void Repeat(this int count, System.Action action) {
        for (int i = 0; i < count; i++) {
            action();
        }
    }
}
