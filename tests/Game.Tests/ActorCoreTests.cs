using System.Linq;
using Cyrivan;
using Cyrivan.AppearNs;
using Cyrivan.ArchiveNs;
using Cyrivan.ModuleNs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The actor core: the character's look and the creator's choices.
    public class ActorCoreTests
    {
        [Fact]
        public void TheCreatorsBareUnitsArePickedPerSexSavedAndResetByANewGame()
        {
            using (new StartedGame())
            {
                CustomActorAppearArchiveModule appear = CustomActorAppearArchiveModule.Self;
                Assert.Equal("Appear/Male:Hair01", appear.GetAppearUnit(AppearPartEnum.Hair, true));
                appear.SetIndex(1, AppearPartEnum.Hair, true);
                Assert.Equal("Appear/Male:Hair02", appear.GetAppearUnit(AppearPartEnum.Hair, true));
                Assert.Equal("Appear/Female:Hair01", appear.GetAppearUnit(AppearPartEnum.Hair, false));
                appear.SetIndex(2, AppearPartEnum.Hair, true);
                Assert.Equal("Appear/Male:Hair01", appear.GetAppearUnit(AppearPartEnum.Hair, true));

                appear.SetIndex(1, AppearPartEnum.Hair, true);
                Singleton<Archive>.Instance.SaveCurPlayer();
                appear.SetIndex(0, AppearPartEnum.Hair, true);
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                Assert.Equal("Appear/Male:Hair02", appear.GetAppearUnit(AppearPartEnum.Hair, true));

                ModuleMgr.Instance.Init();
                Assert.Equal("Appear/Male:Hair01", appear.GetAppearUnit(AppearPartEnum.Hair, true));
            }
        }

        [Fact]
        public void EquipmentIsWornOverTheBareUnitsAndTheHatOverTheHairOnlyWhileHatsShow()
        {
            using (new StartedGame())
            {
                GameObject actor = new GameObject("Actor");
                GameObject model = new GameObject("Model");
                model.transform.SetParent(actor.transform, false);
                model.AddComponent<Animator>();
                ActorEquip equip = actor.AddComponent<ActorEquip>();
                for (int i = 0; i < (int)AppearPartEnum.Max; i++)
                {
                    AppearPartEnum part = (AppearPartEnum)i;
                    equip.SetNudeAppearUnit(part, CustomActorAppearArchiveModule.Self.GetAppearUnit(part, true));
                }
                Assert.Equal(ActorEquip.EEquipSlot.Head, ActorEquip.AppaerPartEnumToEEquipSlot(AppearPartEnum.Hair));
                Assert.Equal(ActorEquip.EEquipSlot.Max, ActorEquip.AppaerPartEnumToEEquipSlot(AppearPartEnum.Head));

                equip.SetEquipAppearUnits(new[] { null, "Appear/Male:Hair02", null, null });
                SkinnedMeshRenderer smr = model.GetComponent<SkinnedMeshRenderer>();
                Assert.Equal(new[] { "Head01", "Hair02", "Body01", "Foot01" }, smr.materials.Select(m => m.name));

                equip.ApplyCloth(null, false);
                Assert.Equal(new[] { "Head01", "Hair01", "Body01", "Foot01" }, smr.materials.Select(m => m.name));

                equip.CurApearData.Random();
                AppearData chosen = equip.CurApearData;
                equip.ResetToDefault();
                Assert.NotSame(chosen, equip.CurApearData);
                Assert.Equal(new[] { "Head01", "Hair01", "Body01", "Foot01" }, smr.materials.Select(m => m.name));
            }
        }
    }
}
