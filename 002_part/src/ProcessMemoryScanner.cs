/*
 * Searches and reads another process's memory by process id. FindPatternInProcess rebuilds Regions
 * through CollectRegions, reads each region whole and runs FindPattern on it. The Read methods
 * open the process afresh on each call and return 0 or false when the read fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

public class ProcessMemoryScanner
{
	protected uint processId;

	[DllImport("kernel32.dll")]
	protected static extern bool ReadProcessMemory(IntPtr processHandle, IntPtr baseAddress, byte[] buffer, uint size, out int bytesRead);

	[DllImport("kernel32.dll")]
	protected static extern int VirtualQueryEx(IntPtr processHandle, IntPtr address, out MemoryRegionInfo regionInfo, int length);

	public ProcessMemoryScanner(uint processId)
	{
		this.processId = processId;
	}

	/// <summary>
	/// Must be assigned before CollectRegions runs, since that method only appends to it.
	/// </summary>
	protected List<MemoryRegionInfo> Regions { get; set; }

	protected void CollectRegions(Process process)
	{
		IntPtr address = default(IntPtr);
		MemoryRegionInfo region = default(MemoryRegionInfo);
		while (VirtualQueryEx(process.Handle, address, out region, Marshal.SizeOf(region)) != 0)
		{
			// Keeps committed pages (MEM_COMMIT, 0x1000) and drops guard pages (PAGE_GUARD,
			// 0x100). The walk ends when VirtualQueryEx returns 0 past the last region.
			if ((region.State & 0x1000) != 0 && (region.Protect & 0x100) == 0)
			{
				Regions.Add(region);
			}
			address = new IntPtr(region.BaseAddress.ToInt32() + (int)region.RegionSize);
		}
	}

	/// <summary>
	/// Boyer-Moore-Horspool search that returns the match offset within buffer, or -1 if there is
	/// none.
	/// </summary>
	protected IntPtr FindPattern(byte[] buffer, byte[] pattern)
	{
		// Each byte shifts by the pattern length unless it occurs before the last position. For
		// {A,B,A}, A shifts 2, B shifts 1 and every other byte shifts 3.
		int[] skipTable = new int[256];
		int offset = 0;
		int last = pattern.Length - 1;
		int i;
		for (i = 0; i < 256; i++)
		{
			skipTable[i] = pattern.Length;
		}
		for (int j = 0; j < last; j++)
		{
			skipTable[pattern[j]] = last - j;
		}
		while (offset <= buffer.Length - pattern.Length)
		{
			for (i = last; buffer[offset + i] == pattern[i]; i--)
			{
				if (i == 0)
				{
					return new IntPtr(offset);
				}
			}
			// The shift uses the buffer byte that lies under the pattern's last position.
			offset += skipTable[buffer[offset + last]];
		}
		return new IntPtr(-1);
	}

	public IntPtr FindPatternInProcess(byte[] pattern)
	{
		using Process process = Process.GetProcessById((int)processId);
		if (process.Id == 0)
		{
			return IntPtr.Zero;
		}
		// Each region is searched on its own, so a match that crosses a region boundary is not
		// found. The result is the first match in address order.
		Regions = new List<MemoryRegionInfo>();
		CollectRegions(process);
		int index = 0;
		while (index < Regions.Count)
		{
			// A region that fails to read is skipped.
			byte[] buffer = new byte[Regions[index].RegionSize];
			int bytesRead = 0;
			if (ReadProcessMemory(process.Handle, Regions[index].BaseAddress, buffer, Regions[index].RegionSize, out bytesRead))
			{
				IntPtr found = FindPattern(buffer, pattern);
				if (found != new IntPtr(-1))
				{
					return new IntPtr(Regions[index].BaseAddress.ToInt32() + found.ToInt32());
				}
			}
			index++;
		}
		return IntPtr.Zero;
	}

	public int ReadShort(IntPtr address)
	{
		using Process process = Process.GetProcessById((int)processId);
		if (process.Id == 0)
		{
			return 0;
		}
		byte[] buffer = new byte[2];
		int result = 0;
		int bytesRead = 0;
		if (ReadProcessMemory(process.Handle, address, buffer, (uint)buffer.Length, out bytesRead))
		{
			// Little-endian and unsigned, so bytes 34 12 (hex) give 0x1234 = 4660.
			result = buffer[0] + buffer[1] * 256;
		}
		return result;
	}

	public int ReadInt32(IntPtr address)
	{
		using Process process = Process.GetProcessById((int)processId);
		if (process.Id == 0)
		{
			return 0;
		}
		byte[] buffer = new byte[4];
		int result = 0;
		int bytesRead = 0;
		if (ReadProcessMemory(process.Handle, address, buffer, (uint)buffer.Length, out bytesRead))
		{
			// Under default unchecked arithmetic the top byte wraps into the sign, so FF FF FF FF
			// gives -1.
			result = buffer[0] + buffer[1] * 256 + buffer[2] * 256 * 256 + buffer[3] * 256 * 256 * 256;
		}
		return result;
	}

	public double ReadDouble(IntPtr address)
	{
		using Process process = Process.GetProcessById((int)processId);
		if (process.Id == 0)
		{
			return 0.0;
		}
		byte[] buffer = new byte[8];
		double result = 0.0;
		int bytesRead = 0;
		if (ReadProcessMemory(process.Handle, address, buffer, (uint)buffer.Length, out bytesRead))
		{
			// Uses the machine's byte order through BitConverter.
			result = BitConverter.ToDouble(buffer, 0);
		}
		return result;
	}

	/// <summary>
	/// Fills the caller's buffer up to its length. It returns true only when ReadProcessMemory
	/// succeeds.
	/// </summary>
	public bool ReadBytes(IntPtr address, ref byte[] buffer)
	{
		using Process process = Process.GetProcessById((int)processId);
		if (process.Id == 0)
		{
			return false;
		}
		int bytesRead = 0;
		if (ReadProcessMemory(process.Handle, address, buffer, (uint)buffer.Length, out bytesRead))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fields follow the MEMORY_BASIC_INFORMATION order with 32-bit sizes. CollectRegions passes
	/// Marshal.SizeOf of this struct as the length.
	/// </summary>
	protected struct MemoryRegionInfo
	{
		public IntPtr BaseAddress;
		public IntPtr AllocationBase;
		public uint AllocationProtect;
		public uint RegionSize;
		public uint State;
		public uint Protect;
		public uint Type;
	}
}
