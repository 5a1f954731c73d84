// Stand-in for Tao.Lua (which no package registry serves): only the calls that src/ makes, bound
// to Debian's Lua 5.1 (liblua5.1-0). lua_register, lua_pop, lua_tostring and luaL_dofile are C
// macros there, written out here from the functions they stand for.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tao.Lua
{
    public static class Lua
    {
        private const string LIB = "liblua5.1.so.0";
        public const int LUA_GLOBALSINDEX = -10002;
        public const int LUA_MULTRET = -1;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int lua_CFunction(IntPtr L);

        // Lua keeps only the native pointer of a registered function, so the delegate must stay
        // referenced for as long as the state lives.
        private static List<lua_CFunction> s_Registered = new List<lua_CFunction>();

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr luaL_newstate();

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
        public static extern void luaL_openlibs(IntPtr L);

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_gettop(IntPtr L);

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
        public static extern double lua_tonumber(IntPtr L, int idx);

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_tointeger")]
        private static extern nint tointeger(IntPtr L, int idx);

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_tolstring")]
        private static extern IntPtr tolstring(IntPtr L, int idx, out UIntPtr len);

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
        private static extern void lua_settop(IntPtr L, int idx);

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
        private static extern void lua_pushcclosure(IntPtr L, lua_CFunction fn, int n);

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
        private static extern void lua_setfield(IntPtr L, int idx, string k);

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
        private static extern int luaL_loadfile(IntPtr L, string filename);

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
        private static extern int lua_pcall(IntPtr L, int nargs, int nresults, int errfunc);

        public static int lua_tointeger(IntPtr L, int idx)
        {
            return (int)tointeger(L, idx);
        }

        /// <summary>
        /// The string's bytes, or IntPtr.Zero when the value is neither a string nor a number.
        /// </summary>
        public static IntPtr lua_tolstring(IntPtr L, int idx, out int len)
        {
            UIntPtr n;
            IntPtr p = tolstring(L, idx, out n);
            len = (int)n;
            return p;
        }

        public static string lua_tostring(IntPtr L, int idx)
        {
            int len;
            IntPtr p = lua_tolstring(L, idx, out len);
            if (p == IntPtr.Zero) return null;
            byte[] buf = new byte[len];
            Marshal.Copy(p, buf, 0, len);
            return System.Text.Encoding.UTF8.GetString(buf);
        }

        public static void lua_pop(IntPtr L, int n)
        {
            lua_settop(L, -n - 1);
        }

        public static void lua_register(IntPtr L, string name, lua_CFunction f)
        {
            s_Registered.Add(f);
            lua_pushcclosure(L, f, 0);
            lua_setfield(L, LUA_GLOBALSINDEX, name);
        }

        /// <summary>
        /// Loads and runs a file; non-zero on a syntax or run-time error, with the message on top
        /// of the stack.
        /// </summary>
        public static int luaL_dofile(IntPtr L, string filename)
        {
            int r = luaL_loadfile(L, filename);
            if (r != 0) return r;
            return lua_pcall(L, 0, LUA_MULTRET, 0);
        }
    }
}
