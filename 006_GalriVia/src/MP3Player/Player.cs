/*
 * Plays an audio file and records wave audio through the Windows MCI string interface in
 * winmm.dll. FileName must be set first: it takes the short form of the path, closes any device
 * under the alias media, opens the file under that alias with millisecond timing, and reads the
 * current volume. Play, Pause, Stop, StepTo, Duration and CurrentPosition then all address that
 * alias, while recording uses a separate alias, My. mciInfo holds the player's own record: state
 * and volume are set as commands are sent, and iPos only when CurrentPosition is read.
 */
using System;
 
 
using System.Runtime.InteropServices;
 

namespace MP3Player
{
	public class MP3Player
	{
		/// <summary>
		/// These numbers are the values GetState returns and accepts.
		/// </summary>
		public enum State //播放状态：正在运行，暂 停和停止
		{
			mPlaying = 1,
			mPause= 2,
			mStop = 3
		}
		public struct structMCI
		{
			public bool bMut; //静音：是 否
			public int iDur; //时间:持续
			public int iPos; //时间:位置
			public int iVol; //音量
			public int iBal; //声道:左右
			public string fileName;//文件名
			public MP3Player.State state; //播放状态
		}
		public structMCI mciInfo = new structMCI();
		int apiResult;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		private string Name = "";
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		private string durLength = "";
		/// <summary>
		/// Reused as the reply buffer for each MCI command; it is padded with spaces before every
		/// call so that its Length gives the buffer size passed as uReturnLength.
		/// </summary>
		[MarshalAs(UnmanagedType.LPTStr)] private string TemStr = "";
		//公共的属性
		//播放状态
		public int GetState
		{
			get
			{
				// Any other state, including the default zero of a new mciInfo, reads as 3
				// (stopped).
				if (State.mPlaying == mciInfo.state)
					return 1;
				else if (State.mPause == mciInfo.state)
					return 2;
				else
					return 3;
			}
			set
			{
				// Values other than 1, 2 or 3 are ignored and leave the state unchanged.
				if (1 == value)
					mciInfo.state = State.mPlaying;
				else if (2 == value)
					mciInfo.state = State.mPause;
				else if (3 == value)
					mciInfo.state = State.mStop;
			}
		}

		/// <summary>
		/// Formats whole seconds as mm:ss; when elapsed is false it shows the remaining time with a
		/// leading minus. Example: position 75 of 200 gives 01:15, or -02:05 remaining. Past 99
		/// minutes, the minutes simply print with more digits.
		/// </summary>
		public string PlayerNowTime(bool elapsed)
		{
			int time = CurrentPosition;
			string tmp = "";
			if (elapsed == false)
			{
				time = Duration - time;
				tmp = tmp + "-";
			}
			int minutes = time / 60;
			int seconds = time % 60;
			if (minutes < 10)
				tmp = tmp + "0";
			
			tmp = tmp + minutes;
			tmp = tmp + ":";

			if (seconds < 10)
				tmp = tmp + "0";
			
			tmp = tmp + seconds;
			return tmp;
		}

		
		public int PlayerAllTime()
		{
			return Duration;
		}

		

		
//设置播放的文件名称，附加播放文件(音乐文件)
		public string FileName
		{
			get { return mciInfo.fileName; }
			set
			{
				try
				{
					TemStr = "";
					Name = "";
					// The padding makes the reply buffer 127 characters long for the calls below.
					TemStr = TemStr.PadLeft(127, Convert.ToChar(" ")); 
					//作用：把原前面加空格成总长为n。 
					Name = Name.PadLeft(260, Convert.ToChar(" "));
					mciInfo.fileName = value;
					apiResult = APIClass.GetShortPathName(mciInfo.fileName, Name, Name.Length);
                                        //返回成功所复制的缓冲区中的字节数目为成功

                        
					Name = GetCurrPath(Name);
					// Character 34 is a double quote, so the path is quoted and the device is
					// named media for later commands; for example, C:\MUSIC\A.MP3 becomes open
					// "C:\MUSIC\A.MP3" alias media.
					Name = "open " + Convert.ToChar(34) + Name+ Convert.ToChar(34) + " alias media";

					//先关闭已打开的文件,别名media才能再用
					apiResult = APIClass.mciSendString("close media", TemStr, TemStr.Length, 0);
					apiResult = APIClass.mciSendString(Name, TemStr, TemStr.Length, 0); //建立设备
					//给设备建立时间表:种格式方式为毫秒单位
					apiResult = APIClass.mciSendString("set media time format milliseconds", TemStr, TemStr.Length, 0);
					// A freshly opened file counts as stopped, and its device volume is cached so
					// that Play can reapply it.
					mciInfo.state = State.mStop;
					mciInfo.iVol = GetNowVolume();
				}
				catch (Exception ex)
				{
					//文件不存在时取不到短路径,设备没有打开
					throw new System.IO.FileNotFoundException("Cannot open " + value, value, ex);
				}
			}
		}

		//音量设置 范围为0到100
		public int Volume
		{
			// The volume runs from 0 to 100 on the player's scale and is cached in mciInfo;
			// setting it sends the command at once.
			get { return mciInfo.iVol; }
			set { SetVolumeTo(value); }
			
		}

		//设置当前播放位置
		public int Position
		{
			get { return mciInfo.iPos; }
			set { StepTo(value); }
		}

		//运行设备
		public void Play()
		{
			TemStr = "";
			TemStr = TemStr.PadLeft(127, Convert.ToChar(" "));
			APIClass.mciSendString("play media", TemStr, TemStr.Length, 0);
			// The cached volume is sent again after each play command.
			SetVolumeTo(mciInfo.iVol);
			mciInfo.state = State.mPlaying;
		}

		//停止设备
		public void Stop()
		{
			TemStr = "";
			TemStr = TemStr.PadLeft(128, Convert.ToChar(" "));
			// Stop closes the device rather than halting it, so FileName must be set again before
			// the next Play.
			apiResult = APIClass.mciSendString("close media", TemStr, TemStr.Length, 0);
			mciInfo.state = State.mStop;
		}

		//暂停设备
		public void Pause()
		{
			TemStr = "";
			TemStr = TemStr.PadLeft(128, Convert.ToChar(" "));
			apiResult = APIClass.mciSendString("pause media", TemStr, TemStr.Length, 0);
			mciInfo.state = State.mPause;
		}

		//循环
		public void RepeatPlay()
		{
			TemStr = "";
			TemStr = TemStr.PadLeft(128, Convert.ToChar(" "));
			// The repeat flag asks the device to loop playback, and the cached volume is then
			// reapplied as in Play.
			apiResult = APIClass.mciSendString("play media repeat", TemStr, TemStr.Length, 0);
			SetVolumeTo(mciInfo.iVol);
			mciInfo.state = State.mPlaying;
		}

		//前进N
		public void StepTo(int steps)
		{
			// A negative count steps backward by its magnitude, so -5 sends step media reverse by
			// 5; the state becomes playing either way.
			if (steps < 0)
			{
				TemStr = "";
				steps = -steps;
				TemStr = TemStr.PadLeft(128, Convert.ToChar(" "));
				apiResult = APIClass.mciSendString("step media reverse by " + steps, TemStr, TemStr.Length, 0);
				mciInfo.state = State.mPlaying;
			}
			else
			{
				TemStr = "";
				TemStr = TemStr.PadLeft(128, Convert.ToChar(" "));
				apiResult = APIClass.mciSendString("step media by " + steps, TemStr, TemStr.Length, 0);
				mciInfo.state = State.mPlaying;
			}
		}
		//获得当前声音
		public int GetNowVolume()
		{
			TemStr = "";
			TemStr = TemStr.PadLeft(128, Convert.ToChar(" "));
			apiResult = APIClass.mciSendString("status media volume", TemStr, TemStr.Length, 0);
			int volume = 0;
			int.TryParse(TemStr.Trim(), out volume);
			// The device reports 0 to 1000, and dividing by 10 gives the 0 to 100 scale, so 750
			// becomes 75. An unparsable reply yields 0.
			return volume / 10;
		}

		//设置声音
		public void SetVolumeTo(int volume)
		{
			TemStr = "";
			TemStr = TemStr.PadLeft(128, Convert.ToChar(" "));
			//设备音量为0到1000
			apiResult = APIClass.mciSendString("setaudio media volume to "+(volume * 10).ToString(), TemStr, 128, 0);
			mciInfo.iVol = volume;
		}

		//结束后就停止
		public bool EndToStop()
		{
			// Compares the position last stored by CurrentPosition with the duration, both in
			// whole seconds, so the end is detected only after CurrentPosition has been read.
			if (mciInfo.iPos == Duration)
			{
				Stop();
				return true;
			}
			else
				return false;
		}

		//去掉路径两端的空白及末尾的一个字符
		private string GetCurrPath(string name)
		{
			// Example: "abc " trims to "abc" and returns "ab". A non-empty string that trims to
			// nothing makes Substring throw, which the FileName setter turns into
			// FileNotFoundException.
			if (name.Length < 1)
			{
				return "";
			}
			else
			{
				name = name.Trim();
				name = name.Substring(0, name.Length - 1);
			}
			return name;
		}

		//歌曲总时长
		public int Duration
		{
			get
			{
				durLength = "";
				durLength = durLength.PadLeft(128, Convert.ToChar(" "));
				APIClass.mciSendString ("status media length",					 //时长：长度			
					durLength, durLength.Length, 0);
				durLength = durLength.Trim();
				if (durLength == "")
				{
					return 0;
				}
				else
				{
					// MCI replies in milliseconds because FileName set that time format, and the
					// cast truncates to whole seconds, so 215600 becomes 215. A non-numeric reply
					// makes Convert.ToInt32 throw.
					return (int)(Convert.ToDouble(Convert.ToInt32(durLength)) / 1000);
				}
			}
		}

		//取当前播出时间
		public int CurrentPosition
		{  
			get
			{
				durLength = "";
				durLength = durLength.PadLeft(128, Convert.ToChar(" "));
				APIClass.mciSendString("status media position", durLength, durLength.Length, 0);

				//返回任意设备的当前状态。
                //"status media position"得到现在已经播放的时间
				durLength = durLength.Trim();
				if (durLength == "")
				{
					return 0;
				}
				// The position is also stored in mciInfo.iPos, which Position and EndToStop read.
				mciInfo.iPos = (int)(Convert.ToDouble(Convert.ToInt32(durLength)) / 1000);
				return mciInfo.iPos;
			}
		}

		//录音
		public bool InitDevice()
		{
			// These settings address the alias media, and the method returns true regardless of
			// the replies.
			durLength = "";
			durLength = durLength.PadLeft(128, Convert.ToChar(" "));
			apiResult = APIClass.mciSendString("set media bitpersample 8", durLength, durLength.Length, 0);//位数
			apiResult = APIClass.mciSendString("set media samplespersec 11025", durLength, durLength.Length, 0);//频率
			apiResult = APIClass.mciSendString("set media channels 2", durLength, durLength.Length, 0);//声道
			apiResult = APIClass.mciSendString("set media format tag pcm", durLength, durLength.Length, 0);//格式
			return true;
		}

		//开始录音
		public bool BeginRecord()
		{
			durLength = "";
			durLength = durLength.PadLeft(128, Convert.ToChar(" "));

			// Closing My first lets the alias be opened again if an earlier recording was left
			// open.
			apiResult = APIClass.mciSendString("close My", durLength, durLength.Length, 0);
			try
			{
				// The new keyword opens an empty waveaudio device with no file behind it; the
				// recording stays in the device until SaveMusic writes it.
				apiResult = APIClass.mciSendString("open new type waveaudio alias My", durLength, durLength.Length, 0);
				apiResult = APIClass.mciSendString("record My", durLength, durLength.Length, 0);
			}
			catch (Exception ex)
			{
				ex.Message.ToString();
			}
			return true;
		}

		//保存录音
		public void SaveMusic(string path)
		{
			durLength = "";
			durLength = durLength.PadLeft(128, Convert.ToChar(" "));
			try
			{
				// Quotes are stripped from the path so that it cannot end the quoted MCI argument
				// early, and null becomes an empty path. The device is closed afterwards, so
				// another take needs BeginRecord.
				apiResult = APIClass.mciSendString("save My " + Convert.ToChar(34) + (path ?? "").Replace("\"", "") + Convert.ToChar(34), durLength, durLength.Length, 0);
				APIClass.mciSendString("close My", durLength, durLength.Length, 0);
			}
			catch (Exception ex)
			{
				ex.Message.ToString();
			}
		}

		//停止录音
		public void StopRecord()
		{
			durLength = "";
			durLength = durLength.PadLeft(128, Convert.ToChar(" "));
			try
			{
				APIClass.mciSendString("stop My", durLength, durLength.Length, 0);
			}
			catch (Exception ex)
			{
				ex.Message.ToString();
			}
		}

		//暂停录音
		public void PauseRecord()
		{
			durLength = "";
			durLength = durLength.PadLeft(128, Convert.ToChar(" "));
			try
			{
				APIClass.mciSendString("pause My", durLength, durLength.Length, 0);
			}
			catch (Exception ex)
			{
				ex.Message.ToString();
			}
		}

		//恢复录音
		public void ResumeRecord()
		{
			durLength = "";
			durLength = durLength.PadLeft(128, Convert.ToChar(" "));
			try
			{
				APIClass.mciSendString("resume My", durLength, durLength.Length, 0);
			}
			catch (Exception ex)
			{
				ex.Message.ToString();
			}
		}
	}

	/// <summary>
	/// CharSet.Auto selects the Unicode entry points on current Windows, so buffer lengths count
	/// UTF-16 characters.
	/// </summary>
	public class APIClass
	{
		[DllImport("winmm.dll", EntryPoint = "mciSendString", CharSet = CharSet.Auto)]
		public static extern int mciSendString(string lpstrCommand, string lpstrReturnString, int uReturnLength, int hwndCallback);
		[DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto)] //声明外部函数
		public static extern int GetShortPathName(String lpszLongPath, String shortFile, int cchBuffer);
	}
}
