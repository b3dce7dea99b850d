/*
 * Wraps a native loader object held by pointer and exposes its operations as managed methods.
 * LoadAI creates the loader and loads an AI file. The other methods then forward game, team, task
 * and image settings, and read back the current action, step, teleport state, game-end state and
 * debug text. While no loader is held, the int methods return -1 and the bool ones false,
 * GetDebugInfo returns an empty string, and the void ones do nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CSR
{
    /// <summary>
    /// Marked unsafe because the native loader is held as a raw CLoader pointer.
    /// </summary>
    public sealed unsafe class AILoader : IDisposable
    {

        /// <summary>
        /// Null whenever no AI is loaded; the forwarding methods test it before calling native
        /// code.
        /// </summary>
        CLoader * m_loader;
        public string TeamName;
        public List<String> GameNames;

        public AILoader () 
        {
	        m_loader = null;
            TeamName = "CoSpaceRobot";
            GameNames = new List<string>();
        }

        /// <summary>
        /// Only releases the native object; the caller sets m_loader to null afterwards.
        /// </summary>
        void ReleaseLoader()
        {
            NativeLoader.Delete(m_loader);
        }
		/// <summary>
		/// Counts bytes up to the first zero and decodes exactly those bytes as UTF-8. For the
		/// three bytes 'H', 'i', 0, len is 2 and the result is "Hi".
		/// </summary>
		public static string PtrToStringUtf8(sbyte * ptr) // ptr is nul-terminated
		{
			sbyte * tPtr = ptr;
			while (*tPtr != 0) tPtr++;
			// len counts bytes, not characters: a two-byte UTF-8 sequence gives len 2 but only one
			// char in the result.
			int len = (int)(tPtr - ptr);
			return new string(ptr, 0, len, System.Text.Encoding.UTF8);
		}
        /// <summary>
        /// Creates the native loader and has it load the AI file. On failure the loader is
        /// released and m_loader stays null.
        /// </summary>
        public bool LoadAI(string FileName)
        {
            // The loader must exist before it can be asked to load the file.
            m_loader = NativeLoader.New();
            if (NativeLoader.LoadAI(m_loader, FileName))
                return true;
            ReleaseLoader();
            m_loader = null;
            return false;
        }
        public void UnLoadAI()
        {
            // m_loader is set to null so later calls see no loader and return their sentinels.
	        if ( m_loader != null )
	        {
                // The loaded AI is unloaded first, then the native object is freed with Free; the
                // failure and dispose paths use Delete instead.
                NativeLoader.UnLoadAI(m_loader);
		        NativeLoader.Free(m_loader);        
		        m_loader = null;        
	        }
        }
        public bool SetGameID(int GameID)
        {
	        if ( m_loader != null )
		        return NativeLoader.SetGameID(m_loader, GameID);
	        else
		        return false;
        }

        public bool SetTeamID(Int32 TeamID)
        {
	        if ( m_loader != null )
		        return NativeLoader.SetTeamID(m_loader, TeamID);
	        else
		        return false;
        }

        public int GetGameID()
        {
	        if ( m_loader != null )
                return NativeLoader.GetGameID(m_loader);
	        else
		        return -1;
        }
        public int LoadPy(int RobID)
        {
	        if ( m_loader != null )
		        return NativeLoader.LoadPy(m_loader, RobID);
	        else
		        return -1;
        }
        public void UnLoadPy()
        {
	        if ( m_loader != null )
                NativeLoader.UnLoadPy(m_loader);        
        }
        public string GetDebugInfo()
        {
	        if (m_loader == null)
		        return "";
            // The native call returns a zero-terminated UTF-8 buffer, which is decoded here into a
            // new managed string.
            return PtrToStringUtf8(NativeLoader.GetDebugInfo(m_loader));
        }
        public int GetCurAction()
        {
	        if (m_loader == null)
		        return -1;
	        else
                return NativeLoader.GetCurAction(m_loader);
        }

        public bool IsGameEnd()
        {
	        if (m_loader == null)
		        return false;
	        else
                return NativeLoader.IsGameEnd(m_loader);
        }
        public bool SetSuperObj(Int32 X, Int32 Y, Int32 num)
        {
	        if ( m_loader != null )
		        return NativeLoader.SetSuperObj(m_loader, X, Y, num);
	        else
		        return false;
        }

        public int GetTeleport()
        {
	        if (m_loader == null )
		        return -1;        
	        else
                return NativeLoader.GetTeleport(m_loader);
        }
        public int GetCurStep()
        {
	        if ( m_loader == null )
		        return -1;        
	        else
                return NativeLoader.GetCurStep(m_loader);
        }
        /// <summary>
        /// Forwards one task step as it is, with no range checks here; -1 also comes back when no
        /// loader is held.
        /// </summary>
        public int SetTask(int stepID, Int32 ActID, float X, float Y, float Z, float rHead, int WaitTime, int bSucktionCup)
        {
	        if ( m_loader != null )
                return NativeLoader.SetTask(m_loader, stepID, ActID, X, Y, Z, rHead, WaitTime, bSucktionCup);
            return -1;
        }

        public void SetImgSize(Int32 width, Int32 height)
        {
	        if ( m_loader != null )
                NativeLoader.SetImgSize(m_loader, width, height);	
        }     

        /// <summary>
        /// Only the disposing path releases the native loader; Delete is called whether or not
        /// m_loader is null, and m_loader is then reset so later calls see no loader.
        /// </summary>
        protected void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                NativeLoader.Delete(m_loader);
                m_loader = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The native object has already been released above, so finalization of this instance
            // is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
