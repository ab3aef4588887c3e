/*
 * Exposes FSOUND functions of fmodce.dll as static P/Invoke methods and turns a file name into a
 * native pointer for them. GetStream encodes the name with the system default encoding plus a
 * terminating zero, pins the byte array so the garbage collector cannot move it, and returns its
 * address.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace FingerPoint.Resource
{
	public class PPC
	{
		public PPC()
		{

		}

		/// <summary>
		/// Every import sets SetLastError, so after a failing call Marshal.GetLastWin32Error can
		/// read the native error code.
		/// </summary>
		[DllImport("fmodce.dll",EntryPoint="FSOUND_Init" ,CharSet=CharSet.Unicode,SetLastError=true)]
		public static extern bool Init(int mixrate,int maxsoftwarechannels,int flags);

		[DllImport("fmodce.dll",EntryPoint="FSOUND_Stream_GetLength" ,CharSet=CharSet.Unicode,SetLastError=true)]
		public static extern int GetLength(IntPtr fstream);

		[DllImport("fmodce.dll",EntryPoint="FSOUND_Stream_GetPosition" ,CharSet=CharSet.Unicode,SetLastError=true)]
		public static extern uint GetPosition(IntPtr fstream);

		[DllImport("fmodce.dll",EntryPoint="FSOUND_Stream_Open" ,CharSet=CharSet.Unicode,SetLastError=true)]
		public static extern IntPtr Open(IntPtr data,int mode,int offset,int length);

		[DllImport("fmodce.dll",EntryPoint="FSOUND_Stream_Play" ,CharSet=CharSet.Unicode,SetLastError=true)]
		public static extern int Play(int channel,IntPtr fstream);

		[DllImport("fmodce.dll",EntryPoint="FSOUND_Stream_SetPosition" ,CharSet=CharSet.Unicode,SetLastError=true)]
		public static extern bool SetPosition(IntPtr fstream,uint position);

		[DllImport("fmodce.dll",EntryPoint="FSOUND_Stream_Stop" ,CharSet=CharSet.Unicode,SetLastError=true)]
		public static extern bool Stop(IntPtr fstream);


		[DllImport("fmodce.dll",EntryPoint="FSOUND_Close" ,CharSet=CharSet.Unicode,SetLastError=true)]
		public static extern void Close();

		//keeps the last name pinned for Open to read; the next call frees it
		private static GCHandle m_LastStreamName;

		public static IntPtr GetStream(string filename) {
			// Any pointer returned by an earlier call must not be used once GetStream runs again,
			// because its array is unpinned here.
			if (m_LastStreamName.IsAllocated)
				m_LastStreamName.Free();
			// Appending char.MinValue adds the zero byte that native code needs to find the
			// string's end; an ASCII name of 8 characters becomes 9 bytes.
			GCHandle gchandle = GCHandle.Alloc(System.Text.Encoding.Default.GetBytes(filename+char.MinValue), GCHandleType.Pinned);
			m_LastStreamName = gchandle;
			//send the adres of the array of Chars of this string
			//+ 4 because the first 4 bytes is the size of the string.
			if (Environment.Version.Major==1)
				return new IntPtr(gchandle.AddrOfPinnedObject().ToInt32() + 4);
			else
				return gchandle.AddrOfPinnedObject();
		}
 
	}
}
