/*
 * Maps script command tags to command class names and turns a parsed script line into a ready
 * command component. The static constructor fills one shared dictionary, and Register and
 * Unregister change it at run time. Create resolves a tag to a Type, reuses the first existing
 * component of that type on the NovelManager object or adds one, then initializes it with the
 * context, parameters and handler. Successive lines with the same tag therefore share one instance
 * whose state is replaced on each Create.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using CalbeTia.NovelEngine.Command;
using CalbeTia.Object;

namespace CalbeTia.NovelEngine
{
	/// <summary>
	/// CommandFactory
	/// </summary>
	public class CommandFactory : MonoBehaviour
	{
		/// <summary>
		/// Keys are CommandTag strings. Values are type names as produced by Type.ToString, which
		/// System.Type.GetType turns back into types in Create.
		/// </summary>
		private static Dictionary<string, string> commandList;

		static CommandFactory()
		{
			var list = new Dictionary<string, string>();
			// Type.ToString gives the namespace-qualified name, the form Type.GetType accepts for
			// types in the calling assembly.
			list.Add(CommandTag.TEXT, 			typeof(CalbeTia.NovelEngine.Command.Text).ToString());
			list.Add(CommandTag.TEXT2, 			typeof(CalbeTia.NovelEngine.Command.Text2).ToString());
			list.Add(CommandTag.NAMEPLATE, 		typeof(CalbeTia.NovelEngine.Command.NamePlate).ToString());

			list.Add(CommandTag.BGMPLAY, 		typeof(BGMPlay).ToString());
			list.Add(CommandTag.BGMSTOP, 		typeof(BGMStop).ToString());
			list.Add(CommandTag.SEPLAY, 		typeof(SEPlay).ToString());
			list.Add(CommandTag.SESTOP, 		typeof(SEStop).ToString());

			list.Add(CommandTag.BGSHOW, 		typeof(BackgroundShow).ToString());
			list.Add(CommandTag.BGHIDE, 		typeof(BackgroundHide).ToString());
			list.Add(CommandTag.STEELSHOW, 		typeof(SteelShow).ToString());
			list.Add(CommandTag.STEELHIDE, 		typeof(SteelHide).ToString());

			list.Add(CommandTag.BRANCHMENU, 	typeof(CalbeTia.NovelEngine.Command.BranchMenu).ToString());
			list.Add(CommandTag.BRANCHJUMP, 	typeof(BranchJump).ToString());
			list.Add(CommandTag.BRANCHCANCEL, 	typeof(BranchCancel).ToString());
			list.Add(CommandTag.FRIENDLYJUMP,	typeof(FriendlyJump).ToString());
			list.Add(CommandTag.JUMP, 			typeof(CalbeTia.NovelEngine.Command.Jump).ToString());
			list.Add(CommandTag.JUMP2, 			typeof(Jump2).ToString());
			list.Add(CommandTag.LABEL, 			typeof(CalbeTia.NovelEngine.Command.Label).ToString());

			list.Add(CommandTag.CHARSHOW, 		typeof(CharacterShow).ToString());
			list.Add(CommandTag.CHARHIDE,		typeof(CharacterHide).ToString());
			list.Add(CommandTag.CHARUPDATE, 	typeof(CharacterUpdate).ToString());

			list.Add(CommandTag.RAINSTART, 		typeof(EffectRainStart).ToString());
			list.Add(CommandTag.RAINSTOP,	 	typeof(EffectRainStop).ToString());
			list.Add(CommandTag.FIRESTART, 		typeof(EffectFireStart).ToString());
			list.Add(CommandTag.FIRESTOP,		typeof(EffectFireStop).ToString());
			list.Add(CommandTag.SNOWSTART,		typeof(EffectSnowStart).ToString());
			list.Add(CommandTag.SNOWSTOP,		typeof(EffectSnowStop).ToString());

			list.Add(CommandTag.CUTINSHOW, 		typeof(CutinShow).ToString());
			list.Add(CommandTag.CUTINHIDE,		typeof(CutinHide).ToString());

			list.Add(CommandTag.SHEETSHOW,		typeof(SheetShow).ToString());
			list.Add(CommandTag.SHEETHIDE,		typeof(SheetHide).ToString());
			list.Add(CommandTag.SHEETUPDATE,	typeof(SheetUpdate).ToString());

			list.Add(CommandTag.TRANSITION001,	typeof(Transition001).ToString());
			list.Add(CommandTag.TRANSITION002,	typeof(Transition002).ToString());
			list.Add(CommandTag.TRANSITION003,	typeof(Transition003).ToString());
			list.Add(CommandTag.UISHOW,			typeof(UIShow).ToString());
			list.Add(CommandTag.UIHIDE,			typeof(UIHide).ToString());

			list.Add(CommandTag.WAIT, 			typeof(Wait).ToString());

			list.Add(CommandTag.NAMEINPUT, 			typeof(NameInput).ToString());

			// The NULL entry is the fallback target for comment lines and unknown tags in Create,
			// so removing it would break that fallback.
			list.Add(CommandTag.NULL, 	typeof(Null).ToString());

			commandList = list;
		}

		public static AbstractCommand Create(Context context, string command, string[] parameters, EventHandler handler)
		{
			// A leading # marks a comment line, which becomes a no-op Null command. An empty
			// command string throws here because index 0 does not exist.
			if(command[0] == '#')
			{
				command = CommandTag.NULL;
			}
			else if(!commandList.ContainsKey(command))
			{
				// Unknown tags are logged and downgraded to Null rather than stopping playback.
				Debug.logger.Log("CommandFactory", string.Format("not found command. value={0}", command));
				command = CommandTag.NULL;
			}

			// A stored name that no longer resolves to a type raises an exception naming both the
			// tag and the class.
			Type type = System.Type.GetType(commandList[command]);
			if(type == null)
			{
				throw new Exception(string.Format("not found class type. command={0},className={1}", command, commandList[command]));
			}

			// Looking for an existing component first stops the game object from collecting one
			// component per executed line.
			AbstractCommand cmd = SingletonMonoBehaviour<NovelManager>.Instance.GetComponent(type) as AbstractCommand;
			if(cmd == null)
			{
				cmd = SingletonMonoBehaviour<NovelManager>.Instance.gameObject.AddComponent(type) as AbstractCommand;
			}

			// Initialize receives the class name string, not the tag.
			cmd.Initialize(context, parameters, commandList[command], handler);

			return cmd;
		}

		/// <summary>
		/// Has the specified command.
		/// </summary>
		/// <param name="command">Command.</param>
		public static bool Has(string command)
		{
			return commandList.ContainsKey(command);
		}

		/// <summary>
		/// Register the specified command and className.
		/// </summary>
		/// <param name="command">Command.</param>
		/// <param name="className">Class name.</param>
		public static void Register(string command, string className)
		{
			// Duplicate tags are rejected, so replacing a built-in command needs Unregister first.
			if(Has(command))
			{
				throw new Exception(string.Format("alredy registed command. command={0},className={1}", command, className));
			}

			// The name is resolved before it is stored so that Create can find the type later.
			// Classes outside this assembly need an assembly-qualified name to pass this check.
			Type type = System.Type.GetType(className);
			if(type == null)
			{
				throw new Exception(string.Format("not found class type. command={0},className={1}", command, className));
			}

			commandList.Add(command, className);
		}

		/// <summary>
		/// Unregister the specified command.
		/// </summary>
		/// <param name="command">Command.</param>
		public static void Unregister(string command)
		{
			// no registed command
			if(!Has(command)) return;

			commandList.Remove(command);
		}
	}
}
