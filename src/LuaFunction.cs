/*
 * Exposes the render context to Lua scripts as global functions named sps_*. Each delegate checks
 * its argument count with a debug assertion and reads arguments by stack position, using defaults
 * for any that are absent. It then forwards them to the render context fetched from the calling
 * Lua state and returns 0 results to Lua. Lua strings are decoded as UTF-8 bytes.
 */
using System;
using System.Diagnostics;

using Tao.Lua;
using Tao.Sdl;

namespace SPS2
{
	/// <summary>
	/// LuaFunction
	/// </summary>
	public class LuaFunction
	{
		/// <summary>
		/// Lua strings are raw byte sequences, so they are decoded as UTF-8 to turn script text
		/// into .NET strings.
		/// </summary>
		private static System.Text.Encoding encoding = System.Text.Encoding.UTF8;
		
		public LuaFunction()
		{
			// DO_NOTHING
		}
		
		public static void Register(IntPtr LL)
		{
			//=== render control ===
			Lua.lua_register(LL, "sps_pause",
				delegate(IntPtr L)
				{
					// Accepts 0 or 1 argument; calling sps_pause() with no argument passes -1 to
					// Pause.
					LuaAssert(L, Lua.lua_gettop(L)<=1);
					SPS2.GetRenderContext(L).Pause( GetDouble(L,1,-1) );
					return 0;
				});

			Lua.lua_register(LL, "sps_movecursor",
				delegate(IntPtr L)
				{
					LuaAssert(L, Lua.lua_gettop(L)==2);
					SPS2.GetRenderContext(L).MoveCursor(
								GetDouble(L,1,0),
								GetDouble(L,2,0) );
					return 0;
				});

			Lua.lua_register(LL, "sps_puttext",
				delegate(IntPtr L)
				{
					// Takes 1 to 3 arguments. The second stays a string with a default of "0". The
					// third is parsed into VERTICAL_ALIGN ignoring case, with a default of BOTTOM;
					// an unknown name makes Enum.Parse throw.
					LuaAssert(L, Lua.lua_gettop(L)>=1);
					LuaAssert(L, Lua.lua_gettop(L)<=3);
					SPS2.GetRenderContext(L).PutText(
								GetString(L,1,""),
								GetString(L,2,"0"),
								(SPS2.VERTICAL_ALIGN)Enum.Parse(typeof(SPS2.VERTICAL_ALIGN),
								GetString(L,3,"BOTTOM"),true) );
					return 0;
				});

			Lua.lua_register(LL, "sps_bg",
				delegate(IntPtr L)
				{
					LuaAssert(L, Lua.lua_gettop(L)>=1);
					LuaAssert(L, Lua.lua_gettop(L)<=3);
					// The style name defaults to TILE and the third argument defaults to 100.0.
					SPS2.GetRenderContext(L).SetBg(
								GetString(L,1,""),
								(Bg.BGSTYLE)Enum.Parse(typeof(Bg.BGSTYLE),
								GetString(L,2,"TILE"),true),
								GetDouble(L,3,100.0) );
					return 0;
				});


			//=== rendering control ===
			Lua.lua_register(LL, "sps_deffont",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)==2);
					SPS2.GetRenderContext(L).DefFont(
								GetString(L,1,""),
								GetString(L,2,"") );
					return 0;
				});


			Lua.lua_register(LL, "sps_deffontindex",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)>=3);
					LuaAssert(L,Lua.lua_gettop(L)<=5);
					// Takes 3 to 5 arguments; the fourth and fifth are read as integers and
					// default to 0.
					SPS2.GetRenderContext(L).DefFontIndex(
								GetString(L,1,""),
								GetString(L,2,""),
								GetDouble(L,3,0),
								GetInt   (L,4,0),
								GetInt   (L,5,0) );
					return 0;
				});


			Lua.lua_register(LL, "sps_forecolor",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)==1);
					SPS2.GetRenderContext(L).ForeColor(
								GetString(L,1,"") );
					return 0;
				});

			Lua.lua_register(LL, "sps_backcolor",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)==1);
					SPS2.GetRenderContext(L).BackColor(
								GetString(L,1,"") );
					return 0;
				});

			Lua.lua_register(LL, "sps_puthbar",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)==1);
					SPS2.GetRenderContext(L).PutHBar(
								GetDouble(L,1,0) );
					return 0;
				});

			Lua.lua_register(LL, "sps_moveto",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)==2);
					SPS2.GetRenderContext(L).MoveTo(
								GetDouble(L,1,0),
								GetDouble(L,2,0) );
					return 0;
				});

			Lua.lua_register(LL, "sps_beginline",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)<=1);
					// Takes 0 or 1 argument; with none, the line is aligned LEFT.
					SPS2.GetRenderContext(L).BeginLine(
								(SPS2.HORIZONTAL_ALIGN)Enum.Parse(typeof(SPS2.HORIZONTAL_ALIGN),
										GetString(L,1,"LEFT"),true) );
					return 0;
				});

			Lua.lua_register(LL, "sps_endline",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)==0);
					SPS2.GetRenderContext(L).EndLine();
					return 0;
				});

			Lua.lua_register(LL, "sps_hmargin",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)==1);
					SPS2.GetRenderContext(L).HMargin(
								GetDouble(L,1,0) );
					return 0;
				});


			Lua.lua_register(LL, "sps_deficon",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)==2);
					SPS2.GetRenderContext(L).DefIcon(
								GetString(L,1,""),
								GetString(L,2,"") );
					return 0;
				});


			Lua.lua_register(LL, "sps_puticon",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)>=1);
					LuaAssert(L,Lua.lua_gettop(L)<=4);
					// sps_putimage below has the same shape: a name, a vertical alignment
					// defaulting to BOTTOM, and two numbers defaulting to 0.
					SPS2.GetRenderContext(L).PutIcon(
								GetString(L,1,""),
								(SPS2.VERTICAL_ALIGN)Enum.Parse(typeof(SPS2.VERTICAL_ALIGN),
											GetString(L,2,"BOTTOM"),true),
								GetDouble(L,3,0),
								GetDouble(L,4,0) );
					return 0;
				});


			Lua.lua_register(LL, "sps_putimage",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)>=1);
					LuaAssert(L,Lua.lua_gettop(L)<=4);
					SPS2.GetRenderContext(L).PutImage(
								GetString(L,1,""),
								(SPS2.VERTICAL_ALIGN)Enum.Parse(typeof(SPS2.VERTICAL_ALIGN),
											GetString(L,2,"BOTTOM"),true),
								GetDouble(L,3,0),
								GetDouble(L,4,0) );
					return 0;
				});


			Lua.lua_register(LL, "sps_beginpage",
				delegate(IntPtr L)
				{
					// There is no argument-count check here; a missing name becomes "" and any
					// extra arguments are ignored.
					SPS2.GetRenderContext(L).BeginPage( GetString(L,1,"") );
					return 0;
				});

			Lua.lua_register(LL, "sps_endpage",
				delegate(IntPtr L)
				{
					SPS2.GetRenderContext(L).EndPage();
					return 0;
				});

			Lua.lua_register(LL, "sps_flip_function",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L)==1);
					SPS2.GetRenderContext(L).Flip_Function(
								GetString(L,1,"") );
					return 0;
				});


			//=== global ===
			Lua.lua_register(LL, "sps_title",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L) == 1);
					SPS2.GetRenderContext(L).SetTitle(
								GetString(L,1,"") );
					return 0;
				});

			//=== non documented style control ===
			Lua.lua_register(LL, "sps_fontstyle",
				delegate(IntPtr L)
				{
					LuaAssert(L,Lua.lua_gettop(L) == 2);
					SPS2.GetRenderContext(L).FontStyle(
								GetString(L,1,""), GetString(L,2,"") );
					return 0;
				});
		}
		
		/// <summary>
		/// Debug.Assert only fires in builds with DEBUG defined, and every caller ignores the
		/// returned bool. A wrong argument count therefore still reaches the render context, with
		/// defaults filling in missing positions.
		/// </summary>
		private static bool LuaAssert(IntPtr L, bool condition)
		{
			return LuaAssert(L, condition, "");
		}

		private static bool LuaAssert(IntPtr L, bool condition, string msg)
		{
			Debug.Assert(condition, msg);
			return condition;
		}

		// Lua utility methods

		// int: get if exists: else set default
		private static int GetInt(IntPtr L, int idx, int defaultvalue)
		{
			int value = defaultvalue;
			// lua_gettop is the number of arguments on the stack, so an index beyond it uses the
			// default. An explicit nil still counts as present, and lua_tointeger yields 0 for
			// values it cannot convert.
			if ( !(Lua.lua_gettop(L) < idx) ) {
				value = Lua.lua_tointeger(L, idx);
			}
			return value;
		}

		// double: get if exists: else set default
		private static double GetDouble(IntPtr L, int idx, double defaultvalue)
		{
			double value = defaultvalue;
			if ( !(Lua.lua_gettop(L) < idx) ) {
				value = Lua.lua_tonumber(L, idx);
			}
			return value;
		}

		// string: get if exists: else set default 
		private static string GetString(IntPtr L, int idx, string defaultvalue)
		{
			string value = defaultvalue;
			// A present value that is neither a string nor a number makes lua_tolstring return
			// NULL. This method then returns null rather than the default.
			if ( !(Lua.lua_gettop(L) < idx) ) {
				value = lua_tostring_utf8(L, idx);
			}
			return value;
		}
		
		private static string lua_tostring_utf8(IntPtr L, int i) 
		{
			int len;
			// len is the exact byte length. Copying len bytes keeps embedded zero bytes and does
			// not depend on a terminator.
			IntPtr bytes = Lua.lua_tolstring(L, i, out len);
			if (bytes != IntPtr.Zero) {
				byte[] buf = new byte[len];
				for (int j=0; j<len; j++) {
					buf[j] = System.Runtime.InteropServices.Marshal.ReadByte(bytes, j);
				}
				return encoding.GetString(buf);
			}
			else
				return null;
		}
		
	}
}
