/*
 * Declares static slots for a texture set and a GUI skin, with Prepare and Work entry points whose
 * bodies are empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Cyrivan.BugReporterNs
{
    public static class GuiStyleCleanMehod
    {
        static HashSet<Texture2D> UsefulTextures;
        static GUISkin GSkin;
        public static void Prepare(GUISkin Skin)
        {
        }
        public static void Work()
        {
        }

    }

}
