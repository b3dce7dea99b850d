using System;
using System.Collections.Generic;
using System.Text;

namespace CSR
{
    /// <summary>
    /// Wraps a native loader pointer; every call below checks it for null first and returns a
    /// sentinel (false, -1, "" or nothing) instead of calling native code without a loader.
    /// </summary>
    public sealed unsafe class AILoader : IDisposable
    {

        CLoader * m_loader;
        public string TeamName;
        public List<String> GameNames;

        public AILoader () 
        {
	        m_loader = null;
            TeamName = "CoSpaceRobot";
            GameNames = new List<string>();
        }

        void ReleaseLoader()
        {
            NativeLoader.Delete(m_loader);
        }
		/// <summary>
		/// Scans to the first zero byte and decodes the bytes before it as UTF-8; ptr must be
		/// non-null and terminated, or the scan runs past the buffer.
		/// </summary>
		public static string PtrToStringUtf8(sbyte * ptr) // ptr is nul-terminated
		{
			sbyte * tPtr = ptr;
			while (*tPtr != 0) tPtr++;
			int len = (int)(tPtr - ptr);
			return new string(ptr, 0, len, System.Text.Encoding.UTF8);
		}
        /// <summary>
        /// Creates the native loader and has it load the AI file. On failure the loader is
        /// released and m_loader stays null.
        /// </summary>
        public bool LoadAI(string FileName)
        {
            m_loader = NativeLoader.New();
            if (NativeLoader.LoadAI(m_loader, FileName))
                return true;
            ReleaseLoader();
            m_loader = null;
            return false;
        }
        public void UnLoadAI()
        {
            // Only the call goes through the local copy; Free and the reset use the field, and
            // m_loader is set to null so later calls see no loader and return their sentinels.
            CLoader * loader = m_loader;
	        if ( loader != null )
	        {
                NativeLoader.UnLoadAI(loader);
		        NativeLoader.Free(m_loader);        
		        m_loader = null;        
	        }
        }
        public bool SetGameID(int GameID)
        {
            CLoader * loader;
	        loader = m_loader;
	        if ( loader != null )
		        return NativeLoader.SetGameID(loader, GameID);
	        else
		        return false;
        }

        public bool SetTeamID(Int32 TeamID)
        {
            CLoader * loader; 
	        loader = m_loader;
	        if ( loader != null )
		        return NativeLoader.SetTeamID(loader, TeamID);
	        else
		        return false;
        }

        public int GetGameID()
        {
            CLoader * loader;
	        loader = m_loader;
	        if ( loader != null )
                return NativeLoader.GetGameID(loader);
	        else
		        return -1;
        }
        public int LoadPy(int RobID)
        {
	        CLoader * loader;
	        loader = m_loader;
	        if ( loader != null )
		        return NativeLoader.LoadPy(loader, RobID);
	        else
		        return -1;
        }
        public void UnLoadPy()
        {
            CLoader * loader;
	        loader = m_loader;
	        if ( loader != null )
                NativeLoader.UnLoadPy(loader);        
        }
        public string GetDebugInfo()
        {
	        CLoader * loader;
	        sbyte* ret;
	        loader = m_loader;

	        // With no loader this returns an empty string, not null, so callers can use the result
	        // without a null check.
	        if (loader == null)
		        return "";
            ret = NativeLoader.GetDebugInfo(loader);
            return PtrToStringUtf8(ret);
        }
        public int GetCurAction()
        {
            CLoader * loader; 
	        loader = m_loader;
	        if (loader == null)
		        return -1;
	        else
                return NativeLoader.GetCurAction(loader);
        }

        public bool IsGameEnd()
        {
            CLoader * loader;
	        loader = m_loader;
	        if (loader == null)
		        return false;
	        else
                return NativeLoader.IsGameEnd(loader);
        }
        public bool SetSuperObj(Int32 X, Int32 Y, Int32 num)
        {
	        CLoader * loader;
	        loader = m_loader;
	        if ( loader != null )
		        return NativeLoader.SetSuperObj(loader, X, Y, num);
	        else
		        return false;
        }

        public int GetTeleport()
        {
	        CLoader * loader;
	        loader = m_loader;
	        if (loader == null )
		        return -1;        
	        else
                return NativeLoader.GetTeleport(loader);
        }
        public int GetCurStep()
        {
	        CLoader * loader;
	        loader = m_loader;
	        if ( loader == null )
		        return -1;        
	        else
                return NativeLoader.GetCurStep(loader);
        }
        public int SetTask(int stepID, Int32 ActID, float X, float Y, float Z, float rHead, int WaitTime, int bSucktionCup)
        {
	        CLoader * loader;
	        loader = m_loader;
	        if ( loader != null )
                return NativeLoader.SetTask(loader, stepID, ActID, X, Y, Z, rHead, WaitTime, bSucktionCup);
            // -1 reports that no loader is present.
            return -1;
        }

        public void SetImgSize(Int32 width, Int32 height)
        {
            CLoader * loader;
	        loader = m_loader;
	        if ( loader != null )
                NativeLoader.SetImgSize(loader, width, height);	
        }     

        /// <summary>
        /// Only the disposing path releases the native loader; Delete is called whether or not
        /// m_loader is null, and m_loader is then reset so later calls see no loader.
        /// </summary>
        protected void Dispose(Boolean b)
        {
            if (b)
            {
                NativeLoader.Delete(m_loader);
                m_loader = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
