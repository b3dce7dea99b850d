// Plain stand-in for the simulator's native AI loader (the maker's native code, which cannot be
// had here). It runs no robot program: it only holds what it is told. LoadAI succeeds for a file
// that exists, setters store, getters answer what was stored, and GetDebugInfo describes it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace CSR
{
    /// <summary>What the loader is told, in unmanaged memory.</summary>
    public struct CLoader
    {
        public int GameID, TeamID, CurAction, Teleport, PyRobID;
        public int SuperX, SuperY, SuperNum;
        public int Step, ActID, WaitTime, SucktionCup;
        public float X, Y, Z, rHead;
        public int ImgWidth, ImgHeight;
        public bool Loaded, GameEnd;
        public IntPtr DebugInfo;
    }

    public static unsafe class NativeLoader
    {
        public static CLoader* New()
        {
            CLoader* loader = (CLoader*)Marshal.AllocHGlobal(sizeof(CLoader));
            *loader = new CLoader();
            loader->PyRobID = -1;
            return loader;
        }

        public static bool LoadAI(CLoader* loader, string FileName)
        {
            loader->Loaded = File.Exists(FileName);
            return loader->Loaded;
        }

        public static void UnLoadAI(CLoader* loader)
        {
            loader->Loaded = false;
        }

        public static void Free(CLoader* loader)
        {
            Marshal.FreeHGlobal(loader->DebugInfo);
            Marshal.FreeHGlobal((IntPtr)loader);
        }

        public static void Delete(CLoader* loader)
        {
            if (loader != null)
                Free(loader);
        }

        public static bool SetGameID(CLoader* loader, int GameID)
        {
            loader->GameID = GameID;
            return true;
        }

        public static bool SetTeamID(CLoader* loader, int TeamID)
        {
            loader->TeamID = TeamID;
            return true;
        }

        public static int GetGameID(CLoader* loader)
        {
            return loader->GameID;
        }

        public static int LoadPy(CLoader* loader, int RobID)
        {
            loader->PyRobID = RobID;
            return 0;
        }

        public static void UnLoadPy(CLoader* loader)
        {
            loader->PyRobID = -1;
        }

        /// <summary>
        /// Nul-terminated UTF-8 text of the held values; the buffer stays the loader's until the
        /// next call or Free.
        /// </summary>
        public static sbyte* GetDebugInfo(CLoader* loader)
        {
            string info = "GameID=" + loader->GameID + ";TeamID=" + loader->TeamID + ";Py=" + loader->PyRobID +
                ";SuperObj=" + loader->SuperX + "," + loader->SuperY + "," + loader->SuperNum +
                ";Task=" + loader->Step + "," + loader->ActID + "," + loader->X + "," + loader->Y + "," + loader->Z + "," + loader->rHead +
                "," + loader->WaitTime + "," + loader->SucktionCup + ";Img=" + loader->ImgWidth + "x" + loader->ImgHeight + ";";
            byte[] bytes = Encoding.UTF8.GetBytes(info + "\0");
            Marshal.FreeHGlobal(loader->DebugInfo);
            loader->DebugInfo = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, loader->DebugInfo, bytes.Length);
            return (sbyte*)loader->DebugInfo;
        }

        public static int GetCurAction(CLoader* loader)
        {
            return loader->CurAction;
        }

        public static bool IsGameEnd(CLoader* loader)
        {
            return loader->GameEnd;
        }

        public static bool SetSuperObj(CLoader* loader, int X, int Y, int num)
        {
            loader->SuperX = X;
            loader->SuperY = Y;
            loader->SuperNum = num;
            return true;
        }

        public static int GetTeleport(CLoader* loader)
        {
            return loader->Teleport;
        }

        public static int GetCurStep(CLoader* loader)
        {
            return loader->Step;
        }

        public static int SetTask(CLoader* loader, int stepID, int ActID, float X, float Y, float Z, float rHead, int WaitTime, int bSucktionCup)
        {
            loader->Step = stepID;
            loader->ActID = ActID;
            loader->X = X;
            loader->Y = Y;
            loader->Z = Z;
            loader->rHead = rHead;
            loader->WaitTime = WaitTime;
            loader->SucktionCup = bSucktionCup;
            return 0;
        }

        public static void SetImgSize(CLoader* loader, int width, int height)
        {
            loader->ImgWidth = width;
            loader->ImgHeight = height;
        }
    }
}
