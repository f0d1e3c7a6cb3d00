/*
 * Exercises the actor layer inside a started game. It covers the character creator's bare units
 * per sex, with their save and reset, and ActorEquip layering equipment over bare units on a
 * model's SkinnedMeshRenderer. It also covers actors that ActorMgr builds by id, with damage,
 * death, revival and scenario visibility; a villager saved and loaded through Archive; faction
 * tags and the hp bar; bone attachments; the interact button choosing among PlayerTargets; and
 * voiced speech. Most tests first enter Main and rely on EngineLoop.Tick to let queued work, such
 * as deaths, attachments and target choice, happen before they assert.
 */
using System.Linq;
using Cyrivan;
using Cyrivan.ACT;
using Cyrivan.AppearNs;
using Cyrivan.ArchiveNs;
using Cyrivan.ScenarioNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.IndicatorNs;
using Cyrivan.ClashNs;
using Cyrivan.AudioNs;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.NpcRepositoryNs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The actor core: actors made from their templates by ActorMgr (scenario, save, factions, speech),
    // the interact button, the character's look and the creator's choices.
    public class ActorCoreTests
    {
        [Fact]
        public void TheCreatorsBareUnitsArePickedPerSexSavedAndResetByANewGame()
        {
            using (new StartedGame())
            {
                CustomActorAppearArchiveModule appear = CustomActorAppearArchiveModule.Self;
                // Male hair index 0 is Hair01. The index is kept per sex, so setting the male one
                // leaves the female at Hair01.
                Assert.Equal("Appear/Male:Hair01", appear.GetAppearUnit(AppearPartEnum.Hair, true));
                appear.SetIndex(1, AppearPartEnum.Hair, true);
                Assert.Equal("Appear/Male:Hair02", appear.GetAppearUnit(AppearPartEnum.Hair, true));
                Assert.Equal("Appear/Female:Hair01", appear.GetAppearUnit(AppearPartEnum.Hair, false));
                appear.SetIndex(2, AppearPartEnum.Hair, true);
                // Index 2 gives the same unit as index 0 with this data.
                Assert.Equal("Appear/Male:Hair01", appear.GetAppearUnit(AppearPartEnum.Hair, true));

                appear.SetIndex(1, AppearPartEnum.Hair, true);
                Singleton<Archive>.Instance.SaveCurPlayer();
                appear.SetIndex(0, AppearPartEnum.Hair, true);
                // LoadCurPlayer brings back the saved index 1, undoing the later change to 0.
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                Assert.Equal("Appear/Male:Hair02", appear.GetAppearUnit(AppearPartEnum.Hair, true));

                // Re-initialising the modules, as a new game does, puts the male hair back to
                // Hair01.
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
                // The model child carries the Animator and the equip goes on its parent. The test
                // never adds a SkinnedMeshRenderer, so the one read below comes from ActorEquip.
                model.transform.SetParent(actor.transform, false);
                model.AddComponent<Animator>();
                ActorEquip equip = actor.AddComponent<ActorEquip>();
                for (int i = 0; i < (int)AppearPartEnum.Max; i++)
                {
                    AppearPartEnum part = (AppearPartEnum)i;
                    // Every part gets the male bare unit from the creator, so the model starts
                    // with Head01, Hair01, Body01 and Foot01.
                    equip.SetNudeAppearUnit(part, CustomActorAppearArchiveModule.Self.GetAppearUnit(part, true));
                }
                Assert.Equal(ActorEquip.EEquipSlot.Head, ActorEquip.AppaerPartEnumToEEquipSlot(AppearPartEnum.Hair));
                // Hair belongs to the Head slot, while the Head part maps to Max, past the real
                // slots.
                Assert.Equal(ActorEquip.EEquipSlot.Max, ActorEquip.AppaerPartEnumToEEquipSlot(AppearPartEnum.Head));

                // One entry per equip slot, null where nothing is worn. Only the second entry
                // holds an item, and it replaces the hair material.
                equip.SetEquipAppearUnits(new[] { null, "Appear/Male:Hair02", null, null });
                SkinnedMeshRenderer smr = model.GetComponent<SkinnedMeshRenderer>();
                Assert.Equal(new[] { "Head01", "Hair02", "Body01", "Foot01" }, smr.materials.Select(m => m.name));

                equip.ApplyCloth(null, false);
                // ApplyCloth with null and false takes the worn item off the hair, and the bare
                // Hair01 shows again.
                Assert.Equal(new[] { "Head01", "Hair01", "Body01", "Foot01" }, smr.materials.Select(m => m.name));

                equip.CurApearData.Random();
                AppearData chosen = equip.CurApearData;
                equip.ResetToDefault();
                // ResetToDefault swaps in a new AppearData rather than clearing the randomised
                // one, and the materials return to the bare set.
                Assert.NotSame(chosen, equip.CurApearData);
                Assert.Equal(new[] { "Head01", "Hair01", "Body01", "Foot01" }, smr.materials.Select(m => m.name));
            }
        }

        /// <summary>
        /// Loads Main and ticks twice; the tests that make actors call this first.
        /// </summary>
        static void EnterMain()
        {
            ScenarioModule.Self.LoadScenario(Scenes.Main);
            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
        }

        [Fact]
        public void AnActorFromItsTemplateTakesDamageDiesAndRevives()
        {
            using (new StartedGame())
            {
                EnterMain();
                // The first argument is the id that Get(500) finds. The second picks the data that
                // makes this actor a Slime monster with 120 hp.
                Actor monster = ActorMgr.Self.CreateActor(500, 3000001, Scenes.Main, false);
                EngineLoop.Tick(0.02f);
                Assert.Same(monster, ActorMgr.Self.Get(500));
                Assert.Equal("Slime", monster.actorName);
                Assert.True(monster.IsActorType(EActorType.Monster));
                Assert.Equal(120f, monster.hp);

                KillEventArg killed = null;
                monster.killEvent += arg => killed = arg;
                monster.HpChange(null, new HpChange { value = -30f });
                Assert.Equal(90f, monster.hp);
                monster.HpChange(null, new HpChange { value = -500f });
                // A hit beyond the remaining hp does not kill at once. The death lands on the next
                // tick, which also raises killEvent with this actor.
                Assert.True(monster.alive);
                EngineLoop.Tick(0.02f);
                Assert.False(monster.alive);
                Assert.Same(monster, killed.actor);

                monster.Revive(0.5f);
                Assert.True(monster.alive);
                // Revive(0.5f) brings it back at half of 120 hp.
                Assert.Equal(60f, monster.hp);
                ActorMgr.Self.Destroy(monster);
                // After Destroy the id is free, and Get returns null.
                Assert.Null(ActorMgr.Self.Get(500));
            }
        }

        [Fact]
        public void AnActorIsShownOnlyWhileItsScenarioIsTheCurrentOne()
        {
            using (new StartedGame())
            {
                EnterMain();
                Actor npc = ActorMgr.Self.CreateActor(4000001, 4000001, "PlayerHome", false);
                EngineLoop.Tick(0.02f);
                // Made for PlayerHome while Main is loaded, it stays hidden and has no collider.
                Assert.False(npc.Visible);
                Assert.False(npc.HasCollider);
                Assert.Equal("PlayerHome", ActorMgr.Self.GetScenarioName(npc));

                ActorMgr.Self.MoveToScenario(npc, Scenes.Main, new Vector3(3f, 0f, 4f));
                Assert.True(npc.Visible);
                Assert.True(npc.HasCollider);
                // Moving it into the current scenario shows it, gives it a collider, and keeps the
                // given place exactly.
                Assert.Equal(new Vector3(3f, 0f, 4f), npc.gamePos);
            }
        }

        [Fact]
        public void ASavedVillagerComesBackWithItsPlaceHpAndCommandsAndAFreeActorStays()
        {
            using (new StartedGame())
            {
                EnterMain();
                Actor npc = NpcRepository.Self.CreateNpc(Scenes.Main, 4000001, Vector3.zero, Vector3.zero);
                Actor passing = ActorMgr.Self.CreateActor(600, 3000001);
                EngineLoop.Tick(0.02f);
                npc.gamePos = new Vector3(1f, 2f, 3f);
                npc.HpChange(null, new HpChange { value = -40f });
                npc.DoCommand(ACType.Transfer, ACTransferPara.Construct("PlayerHome", Vector3.one, Vector3.zero));
                // Saved with 40 hp lost, the new place and a pending Transfer to PlayerHome.
                Singleton<Archive>.Instance.SaveCurPlayer();

                npc.HpChange(null, new HpChange { value = -10f });
                // The extra 10 hp lost after saving is undone: the load makes a new actor with the
                // saved 60.
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                EngineLoop.Tick(0.02f);
                Actor loaded = ActorMgr.Self.Get(4000001);
                Assert.NotSame(npc, loaded);
                Assert.Equal(60f, loaded.hp);
                // The saved place comes back 0.2 higher in y. The scene is still Main, so the
                // Transfer command was restored but not yet carried out.
                Assert.Equal(new Vector3(1f, 2.2f, 3f), loaded.gamePos);
                Assert.Equal(Scenes.Main, loaded.SceneName);
                ActionPara command = loaded.GetCommand();
                Assert.Equal(ACType.Transfer, command.type);
                Assert.Equal("PlayerHome", ((ACTransferPara)command.para).sceneName);
                // The free actor 600 is the same object after the load, so only the saved villager
                // was replaced.
                Assert.Same(passing, ActorMgr.Self.Get(600));
            }
        }

        [Fact]
        public void TheHpBarShowsForActorsThePlayerMayAttackAsATagChangesTheirSide()
        {
            using (new StartedGame())
            {
                EnterMain();
                Actor villager = ActorMgr.Self.CreateActor(4000001, 4000001, Scenes.Main, false);
                EngineLoop.Tick(0.02f);
                // GetHpPercent gives -1 while the villager is not one the player may attack, and
                // its share, here full at 1, once it is.
                Assert.Equal(-1f, ((IIndicator)villager).GetHpPercent());

                // HoldMgr put the rules of the angry villagers (faction 10) in force at load.
                FactionModifier.AddModifierByTag("npc", 10);
                // The tag modifier moves this villager into faction 10; removing it puts it back
                // in faction 0 and hides the bar again.
                Assert.Equal(10, villager.factionId);
                Assert.Equal(1f, ((IIndicator)villager).GetHpPercent());
                FactionModifier.RemoveModifierByTag("npc", 10);
                Assert.Equal(0, villager.factionId);
                Assert.Equal(-1f, ((IIndicator)villager).GetHpPercent());
            }
        }

        [Fact]
        public void AnObjectAttachedToABoneShowsWithTheActorAndGoesOnDetach()
        {
            using (new StartedGame())
            {
                EnterMain();
                Actor npc = ActorMgr.Self.CreateActor(4000001, 4000001, Scenes.Main, false);
                Transform hand = Cyrivan.GameUtilsNs.Utils.GetChild(npc.transform, "Bip001 R Hand");
                // Attaching the same item twice still leaves one child on the bone after the tick.
                npc.Attach("Items/Umbrella", "Bip001 R Hand");
                npc.Attach("Items/Umbrella", "Bip001 R Hand");
                EngineLoop.Tick(0.02f);
                Assert.Equal(1, hand.childCount);
                GameObject umbrella = hand.GetChild(0).gameObject;

                ActorMgr.Self.MoveToScenario(npc, "PlayerHome", Vector3.zero);
                // An attachment follows its actor's scenario: hidden when the actor leaves Main,
                // shown again when it returns.
                Assert.False(umbrella.activeSelf);
                ActorMgr.Self.MoveToScenario(npc, Scenes.Main, Vector3.zero);
                Assert.True(umbrella.activeSelf);
                npc.Detach("Items/Umbrella");
                EngineLoop.Tick(0.02f);
                // Checked with == rather than Assert.Null, since a destroyed Unity object compares
                // equal to null while the reference is still set.
                Assert.True(umbrella == null);
            }
        }

        /// <summary>
        /// Puts a PlayerTarget on the player's forward line at the given distance; a negative
        /// distance puts it behind.
        /// </summary>
        static PlayerTarget MakeTarget(float ahead)
        {
            Actor player = Player.Self.actor;
            GameObject obj = new GameObject("Target");
            obj.transform.position = player.gamePos + player.Forward * ahead;
            return obj.AddComponent<PlayerTarget>();
        }

        [Fact]
        public void TheNearestTargetInFrontOfThePlayerTakesTheInteractButton()
        {
            using (new StartedGame())
            {
                EnterMain();
                PlayerTarget near = MakeTarget(2f);
                PlayerTarget far = MakeTarget(3f);
                PlayerTarget behind = MakeTarget(-1f);
                int used = 0;
                near.eventor += arg => used++;
                EngineLoop.Tick(0.02f);
                // Only the nearest target ahead is active; the farther one and the one behind are
                // not.
                Assert.True(near.IsActive);
                Assert.False(far.IsActive);
                Assert.False(behind.IsActive);
                Assert.True(InteractBtnMgr.Self.TryDoAction(ActionType.ActionInteract));
                Assert.False(InteractBtnMgr.Self.TryDoAction(ActionType.ActionJump));
                // The jump action is refused and does not reach the target, so the interaction ran
                // only once.
                Assert.Equal(1, used);

                near.SetTargetEnable(false);
                EngineLoop.Tick(0.02f);
                Assert.False(near.IsActive);
                // With the near target switched off, the next tick hands the button to the far
                // one.
                Assert.True(far.IsActive);
                InteractBtnMgr.Self.Enable = false;
                // Disabling the manager turns the active target off at once, without a tick, and
                // interaction is refused.
                Assert.False(far.IsActive);
                Assert.False(InteractBtnMgr.Self.TryDoAction(ActionType.ActionInteract));
            }
        }

        [Fact]
        public void AnActorSpeaksATextInItsVoiceWhenThatVoiceRecordedIt()
        {
            using (new StartedGame())
            {
                EnterMain();
                Actor npc = ActorMgr.Self.CreateActor(4000001, 4000001, Scenes.Main, false);
                EngineLoop.Tick(0.02f);
                npc.SetVoiceLineId(5);
                npc.SpeakByTextId(102101);
                // With voice 5 set, text 102101 plays no clip named Hello.
                Assert.DoesNotContain(AudioPlayer.Self.GetComponentsInChildren<AudioSource>(), a => a.clip != null && a.clip.name == "Hello");

                npc.SetVoiceLineId(0);
                npc.SpeakByTextId(102101);
                // With voice 0, the same text adds a Hello clip among the AudioPlayer's sources.
                Assert.Contains(AudioPlayer.Self.GetComponentsInChildren<AudioSource>(), a => a.clip != null && a.clip.name == "Hello");
            }
        }
    }
}
