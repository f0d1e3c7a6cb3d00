/*
 * Builds a skinned model from part prefabs and checks what the builder assembled. The fact walks
 * up from the test binaries to the folder holding Game.Tests.csproj and points
 * Application.dataPath there so Resources can find the prefabs, restoring the old path in finally.
 * Build puts a SkinnedMeshRenderer on the root model, bound to the model's own hips and Spine
 * bones, with the parts' materials in order and a mesh named Appear.
 */
using System;
using System.IO;
using System.Linq;
using Cyrivan.AppearNs;
using UnityEngine;
using Xunit;

// The look of a model built from part prefabs under Resources/ (tests/Game.Tests/Resources here).
public class AppearTests
{
    [Fact]
    public void BuildTakesThePartsMaterialsAndTheModelsOwnBones()
    {
        string dataPath = Application.dataPath;
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.Tests.csproj")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        Application.dataPath = dir;
        try
        {
            GameObject model = new GameObject("Player");
            Transform hips = new GameObject("hips").transform;
            hips.SetParent(model.transform, false);
            Transform spine = new GameObject("Spine").transform;
            spine.SetParent(hips, false);

            AppearBuilder.Instance.SetRoot(model);
            SkinnedMeshRenderer smr = AppearBuilder.Instance.Build(new[] { "Parts/Body:Body01", "Parts/Body:Arms" });

            Assert.Same(smr, model.GetComponent<SkinnedMeshRenderer>());
            Assert.Equal(new[] { hips, spine }, smr.bones);
            Assert.Equal(new[] { "Skin", "Cloth" }, smr.materials.Select(m => m.name));
            Assert.Equal("Appear", smr.sharedMesh.name);
        }
        finally
        {
            Application.dataPath = dataPath;
        }
    }
}
