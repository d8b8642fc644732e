/*
 * Runs the painting-theft minigame. It spawns display cabinets that each hold a randomly chosen
 * painting and marks them on the map. When the player stands at a cabinet and its painting, it
 * plays a staged cutting cutscene driven by directional input. PCSpawn and LootSpawn hold the
 * spawned cabinets and paintings; onTick pairs them by proximity rather than by list position and
 * hands each pair to Paintings_Method. That method is a five-stage state machine kept in the
 * static ExtraLootSwitch, so progress carries over between ticks, while the static Bag,
 * SwitchBlade and the shared cutscene camera are created in stage 0 and released at the end of
 * stage 4. Finishing stage 4 credits the take, removes the cut painting and its cabinet from their
 * lists and resets the stage to 0; RemovePaintings and onShutdown clear whatever remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
namespace The_Diamond_Confinement
{
  /// <summary>
  /// Script subclass: the host creates it, raises Tick every frame and raises Aborted when the
  /// script is unloaded.
  /// </summary>
  internal class Painting : Script
  {
    public Painting()
    {
      // onTick is the only way into the cutting sequence, and every stage blocks inside it with
      // Script.Wait, so no other tick of this script runs while a clip is playing.
      Tick+=onTick;
      // Cleanup on abort deletes the props spawned for the cutscene as well as every tracked
      // cabinet and painting, so none are left behind in the world after a reload.
      Aborted+=onShutdown;
    }
    /// <summary>
    /// Shared by every stage of Paintings_Method: created in stage 0, given a new clip by each
    /// scene, and deleted and set to null at the end of stage 4. Because they are static, they
    /// outlive this script instance.
    /// </summary>
    public static Prop Bag, SwitchBlade;
    /// <summary>
    /// Searches for a cabinet and a painting that are both near the player and passes each such
    /// pair to Paintings_Method, once per frame.
    /// </summary>
    public void onTick(object sender, EventArgs e)
    {
      if(The_Diamond_Confinement.DEBUG) {
        if(Game.IsControlJustPressed((GTA.Control)73)) {
        }
      }
      // While AllowPaintingGrab is false, nothing in this script reacts to the player, even when
      // cabinets have been spawned.
      if(AllowPaintingGrab == true) {
        // Iterates snapshots because stage 4 of Paintings_Method removes the finished cabinet and
        // painting from PCSpawn and LootSpawn during this loop. Enumerating the live lists would
        // throw once they change.
        foreach(Prop cabinet in PCSpawn.ToList()) {
          if(Groups.IS_PED_AT_DESTINATION(Game.Player.Character,cabinet.Position,2)) {
            // A cabinet and a painting are paired only because both pass
            // Groups.IS_PED_AT_DESTINATION with the argument 2 for the player's character, not by
            // matching list index. Every painting that passes is handed over with this cabinet.
            foreach(Prop loot in LootSpawn.ToList()) {
              if(Groups.IS_PED_AT_DESTINATION(Game.Player.Character,loot.Position,2)) {
                // Called on every frame the player stays in reach. Stages 1 to 4 have no distance
                // check of their own and rely on this gate to be reached at all.
                Paintings_Method(cabinet,loot);
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Handler for Aborted: it releases the cutscene props and then every spawned cabinet and
    /// painting.
    /// </summary>
    public void onShutdown(object sender,EventArgs e)
    {
      // The null checks cover an abort before stage 0 has created the props for the first time.
      if(Bag != null) {
        Bag.Delete();
      }
      if(SwitchBlade != null) {
        SwitchBlade.Delete();
      }
      // Removes every tracked cabinet and painting, including ones that were never cut.
      RemovePaintings();
    }
    /// <summary>
    /// Current stage of the cutting sequence, 0 to 4. Stage 0 waits for the context press at a
    /// cabinet, stages 1 to 4 each wait for one cutting direction, and completing stage 4 sets it
    /// back to 0.
    /// </summary>
    public static int ExtraLootSwitch = 0;
    public static int SoundId = 0;
    /// <summary>
    /// Clip variant chosen in stage 0 and used to build every clip name as "ver_0" plus this value.
    /// For example, 2 gives names such as "ver_02_top_left_enter". It stays 0 until the first grab.
    /// </summary>
    public static int animationchoice = 0;
    /// <summary>
    /// Each case either returns at once when there is no input, or blocks this script with
    /// Script.Wait until its clips finish. The unsafe context is needed to take the task sequence's
    /// address.
    /// </summary>
    public static unsafe void Paintings_Method(Prop cabinet,Prop loot)
    {
      // Each case performs one step of the cut. It shows the prompt for its direction and, on
      // input, plays the move clip on the character, bag, blade, cabinet, painting and camera
      // together, waits for it to finish, then starts the looping idle for the next edge and
      // advances the stage. A case with no input leaves the stage unchanged, so the same prompt
      // shows again on the next tick.
      switch(ExtraLootSwitch) {
        case 0:
          // Stage 0 is the only stage that measures the distance to the cabinet itself.
          if(Game.Player.Character.Position.DistanceTo(cabinet.Position) < 2.0f) {
            Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to cut the painting.");
            // Stage 0 starts on a single press (IsControlJustPressed), while the later stages
            // accept a held key (IsControlPressed).
            if(Game.IsControlJustPressed((GTA.Control)51)) {
              if(The_Diamond_Confinement.DEBUG == true) { Heist_Hud.TAKE_BAR_SHOW = true; }
              // The painting is frozen and detached from the cabinet, so the scene moves it by its
              // own clip instead of by the attachment offset set in RandomPainting.
              loot.IsPositionFrozen = true;
              loot.Detach();
              // Random.Next excludes its upper bound, so the choice is always 1 or 2, the two
              // variants that stage 4 handles.
              animationchoice = new Random().Next(1,3);
              // Base amount for each painting's share; stage 4 adds one sixth of it to the take.
              The_Diamond_Confinement.Potential_Cut = 2350000f;
              The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@");
              The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@");
              // The same call with this bank name is made again when stage 4 finishes.
              Function.Call((Hash)0x77ED170667F50170,"DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS");
              Function.Call((Hash)0x2F844A8B08D76685,"DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS",false,-1);
              Script.Wait(50);
              // Both values are derived from the enter clip at the cabinet's position and
              // rotation. Only startPosition's X, Y and Z and startRotation.Z are used below.
              Vector3 startPosition = Function.Call<Vector3>((Hash)0xBE22B26DD764C040,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_top_left_enter"),cabinet.Position.X,cabinet.Position.Y,cabinet.Position.Z,cabinet.Rotation.X,cabinet.Rotation.Y,cabinet.Rotation.Z,0f,2);
              Vector3 startRotation = Function.Call<Vector3>((Hash)0x4B805E6046EE9E47,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_top_left_enter"),cabinet.Position.X,cabinet.Position.Y,cabinet.Position.Z,cabinet.Rotation.X,cabinet.Rotation.Y,cabinet.Rotation.Z,0f,2);
              // The next call writes the sequence handle through a pointer, which is why it has to
              // be a local whose address the unsafe method can take.
              int sequence = 0;
              Function.Call((Hash)0xE8854A4326B9E12B,(void*)&sequence);
              // The single task in the sequence is given startPosition and startRotation.Z as its
              // target, so the enter clip begins where the scene expects the character to be.
              Function.Call((Hash)0x15D3A79D4E44B913,0,startPosition.X,startPosition.Y,startPosition.Z,1f,20000,0.1f,512,startRotation.Z);
              Function.Call((Hash)0x39E72BC99E6360CB,sequence);
              // The sequence is handed to the player's character, and the local handle is released
              // right after.
              Function.Call((Hash)0x5ABA3986D90D8A3B,Game.Player.Character,sequence);
              Function.Call((Hash)0x3841422E9C488D8C,(void*)&sequence);
              Script.Wait(500);
              // After a half-second head start, this polls the character every frame. The code
              // takes a result of -1 as the end of the approach before anything else is created.
              while(!(Function.Call<int>((Hash)0x00A9010CFE1E3533,Game.Player.Character) == -1)) {
                Script.Wait(0);
              }
              Game.Player.Character.Weapons.Select((WeaponHash)0xA2719263);
              // HUD and radar stay hidden for the whole cutscene; the matching call at the end of
              // stage 4 restores them.
              HudHandler.HudandRadar(false,false);
              // Retries creation every frame until it succeeds. If a bag is still held from an
              // earlier grab, the loop is skipped and that prop is used again.
              while(Bag == null) {
                Bag = World.CreateProp(The_Diamond_Confinement.RequestModel("hei_p_m_bag_var22_arm_s"),Game.Player.Character.Position,false,false);
                Script.Wait(0);
              }
              while(SwitchBlade == null) {
                SwitchBlade = World.CreateProp(The_Diamond_Confinement.RequestModel("w_me_switchblade"),Game.Player.Character.Position,false,false);
                Script.Wait(0);
              }
              // The camera is shared static state as well. Stage 4 deletes it and sets it back to
              // null, so each grab creates a fresh one here.
              while(The_Diamond_Confinement.CutsceneCam == null) {
                The_Diamond_Confinement.CutsceneCam = Function.Call<Camera>((Hash)0xC3981DCE61D9E13F,"DEFAULT_ANIMATED_CAMERA",0);
                Script.Wait(0);
              }

              // The blade is created at the character's position and stays hidden until its scene
              // clip has been applied.
              SwitchBlade.IsVisible = false;
              Vector3 pos = cabinet.Position;
              Vector3 rot = cabinet.Rotation;
              // Every scene is anchored at the cabinet's position and rotation, so all
              // participants, the camera included, line up with the cabinet however it was
              // spawned.
              The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>((Hash)0x8C18E0F9080ADD73,pos.X,pos.Y,pos.Z,rot.X,rot.Y,rot.Z,2);
              // Each prop's clip name is the character's clip name plus a suffix for its model.
              // For example, variant 1 gives "ver_01_top_left_enter_w_me_switchblade" for the
              // blade.
              Function.Call((Hash)0xEEA929141F699854,Game.Player.Character,The_Diamond_Confinement.TestCutsceneAnim,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_top_left_enter"),6.0,0.0,0,0,1148846080,0);
              Function.Call((Hash)0xC77720A12FE14A86,Bag,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_top_left_enter_hei_p_m_bag_var22_arm_s"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
              Function.Call((Hash)0xC77720A12FE14A86,SwitchBlade,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_top_left_enter_w_me_switchblade"),The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),1000f,0f,0,1000f);
              // Forces the blade to take its clip pose before it is made visible again.
              Anims.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE(SwitchBlade);
              Function.Call((Hash)0xC77720A12FE14A86,cabinet,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_top_left_enter_ch_prop_ch_sec_cabinet_02a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
              Function.Call((Hash)0xC77720A12FE14A86,loot,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_top_left_enter_ch_prop_vault_painting_01a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
              Function.Call((Hash)0xE32EFE9AB4A9AA0C,The_Diamond_Confinement.CutsceneCam,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_top_left_enter_cam_tle"),"anim_heist@hs3f@ig11_steal_painting@male@");
              SwitchBlade.IsVisible = true;
              // The character's own duffel bag is taken off for the scene and put back on at the
              // end of stage 4.
              The_Diamond_Confinement.GetPedDuffelBagOff(Game.Player.Character);
              // Rendering switches to the animated camera only after the camera's clip has been
              // set. It stays active until stage 4 hands rendering back to the gameplay camera.
              World.RenderingCamera = The_Diamond_Confinement.CutsceneCam;
              // Blocks one frame at a time until the check on the enter clip returns true; only
              // then is the looping idle at the top-left corner started.
              while(!Function.Call<bool>((Hash)0x20B711662962B472,Game.Player.Character,The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),("ver_0" + animationchoice.ToString() + "_top_left_enter"),3)) {
                Script.Wait(0);
              }
              // A new scene is created for each clip rather than reusing the one from the enter
              // clip.
              The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>((Hash)0x8C18E0F9080ADD73,pos.X,pos.Y,pos.Z,rot.X,rot.Y,rot.Z,2);
              Function.Call((Hash)0xEEA929141F699854,Game.Player.Character,The_Diamond_Confinement.TestCutsceneAnim,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle"),6.0,0.0,0,0,1148846080,0);
              Function.Call((Hash)0xC77720A12FE14A86,Bag,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle_hei_p_m_bag_var22_arm_s"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
              Function.Call((Hash)0xC77720A12FE14A86,SwitchBlade,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle_w_me_switchblade"),The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),1000f,0f,0,1000f);
              Anims.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE(SwitchBlade);
              Function.Call((Hash)0xC77720A12FE14A86,cabinet,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle_ch_prop_ch_sec_cabinet_02a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
              Function.Call((Hash)0xC77720A12FE14A86,loot,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle_ch_prop_vault_painting_01a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
              Function.Call((Hash)0xE32EFE9AB4A9AA0C,The_Diamond_Confinement.CutsceneCam,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle_cam_tle"),"anim_heist@hs3f@ig11_steal_painting@male@");
              // The idle scene loops so the character holds at the corner for as many ticks as the
              // player takes to press the next direction.
              Anims.SET_SYNCHRONIZED_SCENE_LOOPED(The_Diamond_Confinement.TestCutsceneAnim,true);
              // Stage 1 runs from the next tick onward; this call returns once the idle has
              // started.
              ExtraLootSwitch = 1;
            }
          }
          break;
        case 1:
          // Stages 1 to 4 cut the four edges in a fixed order: along the top to the right, down
          // the right side, along the bottom to the left, and down the left side.
          Screen.ShowHelpTextThisFrame("~INPUT_MOVE_RIGHT_ONLY~ to cut right.");
          if(Game.IsControlPressed((GTA.Control)35)) {
            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>((Hash)0x8C18E0F9080ADD73,cabinet.Position.X,cabinet.Position.Y,cabinet.Position.Z,cabinet.Rotation.X,cabinet.Rotation.Y,cabinet.Rotation.Z,2);
            Function.Call((Hash)0xEEA929141F699854,Game.Player.Character,The_Diamond_Confinement.TestCutsceneAnim,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_cutting_top_left_to_right"),6.0,0.0,0,0,1148846080,0);
            Function.Call((Hash)0xC77720A12FE14A86,Bag,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_to_right_hei_p_m_bag_var22_arm_s"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,SwitchBlade,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_to_right_w_me_switchblade"),The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),1000f,0f,0,1000f);
            Anims.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE(SwitchBlade);
            Function.Call((Hash)0xC77720A12FE14A86,cabinet,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_to_right_ch_prop_ch_sec_cabinet_02a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,loot,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_to_right_ch_prop_vault_painting_01a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xE32EFE9AB4A9AA0C,The_Diamond_Confinement.CutsceneCam,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_to_right_cam"),"anim_heist@hs3f@ig11_steal_painting@male@");
            // Move clips play once. Looping is turned off so that the wait below can finish.
            Anims.SET_SYNCHRONIZED_SCENE_LOOPED(The_Diamond_Confinement.TestCutsceneAnim,false);
            while(!Function.Call<bool>((Hash)0x20B711662962B472,Game.Player.Character,The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),("ver_0" + animationchoice.ToString() + "_cutting_top_left_to_right"),3)) {
              Script.Wait(0);
            }
            // Once the move clip has finished, the next idle is started in a new scene at the same
            // anchor.
            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>((Hash)0x8C18E0F9080ADD73,cabinet.Position.X,cabinet.Position.Y,cabinet.Position.Z,cabinet.Rotation.X,cabinet.Rotation.Y,cabinet.Rotation.Z,2);
            Function.Call((Hash)0xEEA929141F699854,Game.Player.Character,The_Diamond_Confinement.TestCutsceneAnim,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_cutting_top_right_idle"),6.0,0.0,0,0,1148846080,0);
            Function.Call((Hash)0xC77720A12FE14A86,Bag,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_right_idle_hei_p_m_bag_var22_arm_s"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,SwitchBlade,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_right_idle_w_me_switchblade"),The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),1000f,0f,0,1000f);
            Anims.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE(SwitchBlade);
            Function.Call((Hash)0xC77720A12FE14A86,cabinet,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_right_idle_ch_prop_ch_sec_cabinet_02a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,loot,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_right_idle_ch_prop_vault_painting_01a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xE32EFE9AB4A9AA0C,The_Diamond_Confinement.CutsceneCam,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_right_cam_tre"),"anim_heist@hs3f@ig11_steal_painting@male@");
            // This idle loops until the player holds the key for stage 2.
            Anims.SET_SYNCHRONIZED_SCENE_LOOPED(The_Diamond_Confinement.TestCutsceneAnim,true);
            ExtraLootSwitch = 2;
          }
          break;
        case 2:
          Screen.ShowHelpTextThisFrame("~INPUT_MOVE_DOWN_ONLY~ to cut down.");
          if(Game.IsControlPressed((GTA.Control)33)) {
            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>((Hash)0x8C18E0F9080ADD73,cabinet.Position.X,cabinet.Position.Y,cabinet.Position.Z,cabinet.Rotation.X,cabinet.Rotation.Y,cabinet.Rotation.Z,2);
            Function.Call((Hash)0xEEA929141F699854,Game.Player.Character,The_Diamond_Confinement.TestCutsceneAnim,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_cutting_right_top_to_bottom"),6.0,0.0,0,0,1148846080,0);
            Function.Call((Hash)0xC77720A12FE14A86,Bag,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_right_top_to_bottom_hei_p_m_bag_var22_arm_s"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,SwitchBlade,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_right_top_to_bottom_w_me_switchblade"),The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),1000f,0f,0,1000f);
            Anims.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE(SwitchBlade);
            Function.Call((Hash)0xC77720A12FE14A86,cabinet,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_right_top_to_bottom_ch_prop_ch_sec_cabinet_02a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,loot,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_right_top_to_bottom_ch_prop_vault_painting_01a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xE32EFE9AB4A9AA0C,The_Diamond_Confinement.CutsceneCam,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_right_top_to_bottom_cam"),"anim_heist@hs3f@ig11_steal_painting@male@");
            // As in stage 1, the move clip plays once and blocks this script until its check
            // passes.
            Anims.SET_SYNCHRONIZED_SCENE_LOOPED(The_Diamond_Confinement.TestCutsceneAnim,false);
            while(!Function.Call<bool>((Hash)0x20B711662962B472,Game.Player.Character,The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),("ver_0" + animationchoice.ToString() + "_cutting_right_top_to_bottom"),3)) {
              Script.Wait(0);
            }
            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>((Hash)0x8C18E0F9080ADD73,cabinet.Position.X,cabinet.Position.Y,cabinet.Position.Z,cabinet.Rotation.X,cabinet.Rotation.Y,cabinet.Rotation.Z,2);
            Function.Call((Hash)0xEEA929141F699854,Game.Player.Character,The_Diamond_Confinement.TestCutsceneAnim,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_idle"),6.0,0.0,0,0,1148846080,0);
            Function.Call((Hash)0xC77720A12FE14A86,Bag,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_idle_hei_p_m_bag_var22_arm_s"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,SwitchBlade,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_idle_w_me_switchblade"),The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),1000f,0f,0,1000f);
            Anims.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE(SwitchBlade);
            Function.Call((Hash)0xC77720A12FE14A86,cabinet,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_idle_ch_prop_ch_sec_cabinet_02a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,loot,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_idle_ch_prop_vault_painting_01a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xE32EFE9AB4A9AA0C,The_Diamond_Confinement.CutsceneCam,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_idle_cam_bre"),"anim_heist@hs3f@ig11_steal_painting@male@");
            // Loops the bottom-right idle until the input for stage 3 arrives.
            Anims.SET_SYNCHRONIZED_SCENE_LOOPED(The_Diamond_Confinement.TestCutsceneAnim,true);
            ExtraLootSwitch = 3;
          }
          break;
        case 3:
          Screen.ShowHelpTextThisFrame("~INPUT_MOVE_LEFT_ONLY~ to cut left.");
          if(Game.IsControlPressed((GTA.Control)34)) {
            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>((Hash)0x8C18E0F9080ADD73,cabinet.Position.X,cabinet.Position.Y,cabinet.Position.Z,cabinet.Rotation.X,cabinet.Rotation.Y,cabinet.Rotation.Z,2);
            Function.Call((Hash)0xEEA929141F699854,Game.Player.Character,The_Diamond_Confinement.TestCutsceneAnim,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_to_left"),6.0,0.0,0,0,1148846080,0);
            Function.Call((Hash)0xC77720A12FE14A86,Bag,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_to_left_hei_p_m_bag_var22_arm_s"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,SwitchBlade,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_to_left_w_me_switchblade"),The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),1000f,0f,0,1000f);
            Anims.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE(SwitchBlade);
            Function.Call((Hash)0xC77720A12FE14A86,cabinet,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_to_left_ch_prop_ch_sec_cabinet_02a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,loot,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_to_left_ch_prop_vault_painting_01a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xE32EFE9AB4A9AA0C,The_Diamond_Confinement.CutsceneCam,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_to_left_cam"),"anim_heist@hs3f@ig11_steal_painting@male@");
            Anims.SET_SYNCHRONIZED_SCENE_LOOPED(The_Diamond_Confinement.TestCutsceneAnim,false);
            while(!Function.Call<bool>((Hash)0x20B711662962B472,Game.Player.Character,The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),("ver_0" + animationchoice.ToString() + "_cutting_bottom_right_to_left"),3)) {
              Script.Wait(0);
            }
            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>((Hash)0x8C18E0F9080ADD73,cabinet.Position.X,cabinet.Position.Y,cabinet.Position.Z,cabinet.Rotation.X,cabinet.Rotation.Y,cabinet.Rotation.Z,2);
            // After the bottom cut, the top-left idle clips are used again, paired with the
            // bottom-right camera clip.
            Function.Call((Hash)0xEEA929141F699854,Game.Player.Character,The_Diamond_Confinement.TestCutsceneAnim,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle"),6.0,0.0,0,0,1148846080,0);
            Function.Call((Hash)0xC77720A12FE14A86,Bag,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle_hei_p_m_bag_var22_arm_s"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,SwitchBlade,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle_w_me_switchblade"),The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),1000f,0f,0,1000f);
            Anims.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE(SwitchBlade);
            Function.Call((Hash)0xC77720A12FE14A86,cabinet,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle_ch_prop_ch_sec_cabinet_02a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,loot,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle_ch_prop_vault_painting_01a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xE32EFE9AB4A9AA0C,The_Diamond_Confinement.CutsceneCam,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_top_left_idle_cam_bre"),"anim_heist@hs3f@ig11_steal_painting@male@");
            Anims.SET_SYNCHRONIZED_SCENE_LOOPED(The_Diamond_Confinement.TestCutsceneAnim,true);
            // Stage 4 is the last edge; completing it ends the sequence.
            ExtraLootSwitch = 4;
          }
          break;
        case 4:
          Screen.ShowHelpTextThisFrame("~INPUT_MOVE_DOWN_ONLY~ to cut down.");
          if(Game.IsControlPressed((GTA.Control)33)) {
            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>((Hash)0x8C18E0F9080ADD73,cabinet.Position.X,cabinet.Position.Y,cabinet.Position.Z,cabinet.Rotation.X,cabinet.Rotation.Y,cabinet.Rotation.Z,2);
            Function.Call((Hash)0xEEA929141F699854,Game.Player.Character,The_Diamond_Confinement.TestCutsceneAnim,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_cutting_left_top_to_bottom"),6.0,0.0,0,0,1148846080,0);
            Function.Call((Hash)0xC77720A12FE14A86,Bag,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_left_top_to_bottom_hei_p_m_bag_var22_arm_s"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,SwitchBlade,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_left_top_to_bottom_w_me_switchblade"),The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),1000f,0f,0,1000f);
            Anims.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE(SwitchBlade);
            Function.Call((Hash)0xC77720A12FE14A86,cabinet,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_left_top_to_bottom_ch_prop_ch_sec_cabinet_02a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,loot,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_left_top_to_bottom_ch_prop_vault_painting_01a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xE32EFE9AB4A9AA0C,The_Diamond_Confinement.CutsceneCam,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_cutting_left_top_to_bottom_cam"),"anim_heist@hs3f@ig11_steal_painting@male@");
            Anims.SET_SYNCHRONIZED_SCENE_LOOPED(The_Diamond_Confinement.TestCutsceneAnim,false);
            while(!Function.Call<bool>((Hash)0x20B711662962B472,Game.Player.Character,The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),("ver_0" + animationchoice.ToString() + "_cutting_left_top_to_bottom"),3)) {
              Script.Wait(0);
            }
            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>((Hash)0x8C18E0F9080ADD73,cabinet.Position.X,cabinet.Position.Y,cabinet.Position.Z,cabinet.Rotation.X,cabinet.Rotation.Y,cabinet.Rotation.Z,2);
            // Instead of another idle, the last stage plays the exit clip, which takes the
            // painting away from the cabinet.
            Function.Call((Hash)0xEEA929141F699854,Game.Player.Character,The_Diamond_Confinement.TestCutsceneAnim,"anim_heist@hs3f@ig11_steal_painting@male@",("ver_0" + animationchoice.ToString() + "_with_painting_exit"),6.0,0.0,0,0,1148846080,0);
            Function.Call((Hash)0xC77720A12FE14A86,Bag,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_with_painting_exit_hei_p_m_bag_var22_arm_s"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,SwitchBlade,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_with_painting_exit_w_me_switchblade"),The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),1000f,0f,0,1000f);
            Anims.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE(SwitchBlade);
            Function.Call((Hash)0xC77720A12FE14A86,cabinet,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_with_painting_exit_ch_prop_ch_sec_cabinet_02a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            Function.Call((Hash)0xC77720A12FE14A86,loot,The_Diamond_Confinement.TestCutsceneAnim,("ver_0" + animationchoice.ToString() + "_with_painting_exit_ch_prop_vault_painting_01a"),"anim_heist@hs3f@ig11_steal_painting@male@",1000f,0f,0,1000f);
            // The exit camera clip names differ in form between the two variants, so they are
            // written out in full instead of being built from animationchoice.
            if(animationchoice == 1) {
              Function.Call((Hash)0xE32EFE9AB4A9AA0C,The_Diamond_Confinement.CutsceneCam,The_Diamond_Confinement.TestCutsceneAnim,"VER_01_WITH_PAINTING_EXIT_CAM_RE1","anim_heist@hs3f@ig11_steal_painting@male@");
            }
            if(animationchoice == 2) {
              Function.Call((Hash)0xE32EFE9AB4A9AA0C,The_Diamond_Confinement.CutsceneCam,The_Diamond_Confinement.TestCutsceneAnim,"VER_02_WITH_PAINTING_EXIT_CAM","anim_heist@hs3f@ig11_steal_painting@male@");
            }
            Anims.SET_SYNCHRONIZED_SCENE_LOOPED(The_Diamond_Confinement.TestCutsceneAnim,false);
            // Only one of these two loops can run, because animationchoice is 1 or 2. The take is
            // credited once the exit scene passes 80% for variant 1 or 70% for variant 2, before
            // the clip has finished.
            while(Anims.GET_SYNCHRONIZED_SCENE_PHASE(The_Diamond_Confinement.TestCutsceneAnim) < 0.80f && animationchoice == 1) {
              Script.Wait(0);
            }
            while(Anims.GET_SYNCHRONIZED_SCENE_PHASE(The_Diamond_Confinement.TestCutsceneAnim) < 0.70f && animationchoice == 2) {
              Script.Wait(0);
            }
            // One sixth of the potential cut per painting: with 2,350,000 that adds about
            // 391,666.67 each time.
            Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 6.0f;
            loot.MarkAsNoLongerNeeded();
            // Removing the painting from LootSpawn stops onTick from pairing it again, so the
            // sequence cannot start over on this cabinet.
            LootSpawn.Remove(loot);
            while(!Function.Call<bool>((Hash)0x20B711662962B472,Game.Player.Character,The_Diamond_Confinement.LoadDict("anim_heist@hs3f@ig11_steal_painting@male@"),("ver_0" + animationchoice.ToString() + "_with_painting_exit"),3)) {
              Script.Wait(0);
            }
            // The heading minus itself is zero, so the gameplay camera's relative heading is reset
            // to 0 before scripted cameras are turned off.
            GameplayCamera.RelativeHeading = Game.Player.Character.Heading - Game.Player.Character.Heading;
            // The camera is deleted and set to null so that stage 0's creation loop builds a new
            // one next time.
            The_Diamond_Confinement.CutsceneCam.Delete();
            The_Diamond_Confinement.CutsceneCam = null;
            Cameras.RENDER_SCRIPT_CAMS(false,true,1000,false,false,false);
            // The cabinet's blip is removed and the cabinet dropped from PCSpawn, so it leaves the
            // map and onTick's search.
            if(PCSpawn.Count > 0) {
              if(cabinet.AttachedBlip != null) {
                cabinet.AttachedBlip.Delete();
              }
              cabinet.MarkAsNoLongerNeeded();
              PCSpawn.Remove(cabinet);
            }
            // Blade and bag are set to null after deletion so that stage 0's creation loops run
            // again for the next painting.
            if(SwitchBlade != null) {
              SwitchBlade.Delete();
              SwitchBlade = null;
            }
            The_Diamond_Confinement.GetPedDuffelBagOn(Game.Player.Character);
            if(Bag != null) {
              Bag.Delete();
              Bag = null;
            }
            Function.Call((Hash)0x77ED170667F50170,"DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS");
            // Clears any task left on the character before gameplay resumes. Setting the stage
            // back to 0 lets another cabinet start a grab.
            Game.Player.Character.Task.ClearAll();
            HudHandler.HudandRadar(true,true);
            ExtraLootSwitch = 0;
          }
          break;
      }
    }
    /// <summary>
    /// Adds a blip to each tracked cabinet that lacks one, so calling this again after more spawns
    /// does not duplicate markers.
    /// </summary>
    public static void BlipUpPaintings()
    {
      if(PCSpawn.Count > 0) {
        foreach(Prop item in PCSpawn) {
          if(item != null) {
            if(item.AttachedBlip == null) {
              item.AddBlip();
            }
            if(item.AttachedBlip != null) {
              // Cabinets are made invincible and frozen only once they have a blip.
              item.IsInvincible = true;
              item.IsPositionFrozen = true;
              item.AttachedBlip.Sprite = (BlipSprite)776;
              item.AttachedBlip.Color = BlipColor.Green;
              item.AttachedBlip.Name = "Painting Display";
            }
          }
        }
      }
    }

    /// <summary>
    /// Spawns one cabinet at the given position and heading and records it in PCSpawn. It then
    /// attaches one of ten painting models to it, records that in LootSpawn, and returns the
    /// cabinet.
    /// </summary>
    public static Prop RandomPainting(Vector3 pposition,float HHeading)
    {
      Prop cabinet;
      Model model = new Model("ch_prop_ch_sec_cabinet_02a");
      // A first cabinet is created at the origin and deleted at once; only the one created after
      // the model has loaded is kept.
      cabinet = World.CreatePropNoOffset(model,new Vector3(0.0f,0.0f,0.0f),false);
      if(cabinet != null) {
        cabinet.MarkAsNoLongerNeeded();
        cabinet.Delete();
      }
      model = new Model("ch_prop_ch_sec_cabinet_02a");
      // Requests the model with a 10,000 ms timeout. Spawning goes on only if the model is valid
      // and in the game's CD image, and then waits in 50 ms steps until the model has loaded.
      model.Request(10000);
      if(model.IsValid && model.IsInCdImage) {
        while(!model.IsLoaded)
          Script.Wait(50);
        cabinet = World.CreatePropNoOffset(model,pposition,new Vector3(0.0f,0.0f,HHeading),false);
        if(cabinet != null)
          PCSpawn.Add(cabinet);

        // The chosen letter completes the painting's model name: index 0 gives
        // "ch_prop_vault_painting_01a" and index 9 gives "ch_prop_vault_painting_01j".
        string[] names = new string[10]
        {
          "a",
          "b",
          "c",
          "d",
          "e",
          "f",
          "g",
          "h",
          "i",
          "j"
        };
        int index = Function.Call<int>((Hash)0xD53343AA4FB7DD28,0,10);
        // The painting is created at the given position, then attached 0.5 units along the
        // cabinet's Y axis and 1 unit up, with its heading set to the cabinet's.
        Prop extraLoot = World.CreateProp(The_Diamond_Confinement.RequestModel("ch_prop_vault_painting_01" + names[index]),pposition,false,false);
        if(extraLoot != null) {
          extraLoot.AttachTo(cabinet,new Vector3(0.0f,0.5f,1f),new Vector3(0.0f,0.0f,0.0f));
          extraLoot.Heading = HHeading;
          LootSpawn.Add(extraLoot);
        }
        return cabinet;
      } else
        return cabinet;
    }

    /// <summary>
    /// Spawns a cabinet with its painting and discards the returned cabinet; callers reach it
    /// through PCSpawn.
    /// </summary>
    public static void SPAWN_PAINTING(Vector3 pposition,float HHeading)
    {
      RandomPainting(pposition,HHeading);
    }

    /// <summary>
    /// Cabinets and paintings added by RandomPainting. Entries leave these lists when a painting is
    /// cut or when RemovePaintings runs.
    /// </summary>
    public static List<Prop> PCSpawn = new List<Prop>();
    public static List<Prop> LootSpawn = new List<Prop>();
    /// <summary>
    /// Gate that onTick reads every frame; it is false by default.
    /// </summary>
    public static bool AllowPaintingGrab = false;
    /// <summary>
    /// Deletes and forgets every tracked cabinet and painting. It works on copies, so removing
    /// entries inside the loop is allowed; null entries are skipped and stay in the lists.
    /// </summary>
    public static void RemovePaintings()
    {
      if(PCSpawn.Count > 0) {
        foreach(Prop Item in PCSpawn.ToList()) {
          if(Item != null) {
            Item.Delete();
            PCSpawn.Remove(Item);
          }
        }
      }
      if(LootSpawn.Count > 0) {
        foreach(Prop Item in LootSpawn.ToList()) {
          if(Item != null) {
            Item.Delete();
            LootSpawn.Remove(Item);
          }
        }
      }
    }

    /// <summary>
    /// Maps a prop's model to a loot kind: 1 and 2 for the diamond and necklace models, and 0 for
    /// the art model and for any model not listed.
    /// </summary>
    public static int RETURN_LOOT_TYPE(Prop loot)
    {
      if(loot.Model == "h4_prop_h4_art_pant_01a") {
        return 0;
      } else if(loot.Model == "h4_prop_h4_diamond_01a") {
        return 1;
      } else if(loot.Model == "h4_prop_h4_necklace_01a") {
        return 2;
      }
      return 0;
    }
  }
}
