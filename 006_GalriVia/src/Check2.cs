/*
 * Reports this installation's usage record to a remote check endpoint at start, every 20 minutes
 * while running, and whenever the room changes. The record lives in one shared CheckItem: start
 * fills it and creates the timer, ChangeRoom updates the platform and room, and each doWork run
 * sends the record from a BackgroundWorker. A per-user GUID and the last platform id and room name
 * are kept in an ini file under the roaming application data folder. They survive restarts and
 * fill in values the caller did not give. isStarted keeps start from running twice, and isBusy
 * makes doWork skip a report while a request is in flight.
 */
using System;
using System.Text;

namespace GalriVia
{
    public class Check2
    {
        /// <summary>
        /// Entries without a number count up from the one before, so none is 0 and airplay is 20.
        /// Values of 10000 or more switch doWork to the other check address and skip its second
        /// request.
        /// </summary>
        public enum Type
        {
            none,
            danmu,
            thanks,
            music,
            zimu,
            randomDanmu,
            timertext,
            vote,
            lottery,
            effect,
            effectXiaojie,
            none__2,
            giftshow,
            signin,
            boardShow,
            face,
            clock,
            donatepot,
            imagepro,
            effectpro,
            airplay,
            autostream = 22,
            danmuYiliaoV = 51,
            pandatoolsthanks = 61,
            pandatoolsbgm = 62,
            pandatoolszimu = 63,

            tools=100,
            none_201 = 201,
            danmuPro = 101,
            king = 102,
            lotteryPro = 108,
            emojiGame = 109,
            replay =110,
            avatar =111,
            taobaolivetools = 112,
            

            danmuStudio = 1001,
            thanksStudio = 1002,
            musicStudio = 1003,
            bgmStudio = 1011,
            randomDanmuStudio = 1005,
            effectproStudio = 1019,
            airplayStudio = 1020,
            boardShowStudio = 1021,
            pandatoolsbgmStudio=1062,
            danmuProStudio = 1101,
            kingStudio = 1102,
            calabashservice = 10001,
            shagent = 10011,
        }

        /// <summary>
        /// The eight values sent in each report, joined in this order: platformID, type as a
        /// number, version, roomName, guid, val1, val2, val3.
        /// </summary>
        public class CheckItem
        {
            public int platformID = 0;
            public Type type = Type.none;
            public int version = 0;
            public string roomName = "";
            public string guid = "";
            public string val1 = "";
            public string val2 = "";
            public string val3 = "";
        }

        CheckItem item = new CheckItem();
        bool isDebug = false;
        string cheker = Encrypt.TEXT("http://check.heartbeat.example/check.php");
        System.Timers.Timer timer = null;
        /// <summary>
        /// 1000 * 60 * 20 = 1,200,000 ms, so the timer fires every 20 minutes.
        /// </summary>
        int checkTime = 1000 * 60 * 20;
        bool isStarted = false;
        /// <summary>
        /// True from just before a request until the worker completes; while it is set, doWork
        /// returns at once.
        /// </summary>
        bool isBusy = false;

        /// <summary>
        /// Reads or creates the GUID up front, so getGuid has a value before start is called.
        /// </summary>
        public Check2()
        {
            initGuid();
        }

        public string getGuid()
        {
            if (item == null)
            {
                return "";
            }
            return item.guid;
        }

        public void start(int platformId, Type type, int version, string roomName, string val1, string val2, string val3)
        {
            try
            {
                // A second start while running is ignored and its arguments are dropped; call stop
                // first to restart with new values.
                if (isStarted)
                {
                    return;
                }
                isStarted = true;

                // The old timer's handler is detached, so a restart does not leave two timers
                // firing doWork.
                if (timer != null)
                {
                    timer.Enabled = false;
                    timer.Elapsed -= doWork;
                    timer.Stop();
                }

                initGuid();

                item.platformID = platformId;
                item.type = type;
                item.version = version;
                item.roomName = roomName;
                item.val1 = val1;
                item.val2 = val2;
                item.val3 = val3;

                timer = new System.Timers.Timer(checkTime);
                timer.Enabled = true;
                timer.Elapsed += doWork;
                timer.Start();

                // Sends the first report at once instead of waiting a full interval.
                doWork(null, null);
            }
            catch (Exception ex)
            {
                Log.Write(ex,Log.LogType.Unknown);
            }

        }

        public void ChangeRoom(int platformId, string roomname)
        {
            try
            {
                // The comparison runs before assignment, so only a real change sends an extra
                // report. That report is sent whether or not start has run.
                bool changed = platformId!=item.platformID || roomname != item.roomName;
                item.platformID = platformId;
                item.roomName = roomname;
                if (changed)
                {
                    doWork(null, null);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex,Log.LogType.Unknown);
            }
        }

        /// <summary>
        /// Only disables the timer; the timer object is kept so the next start can detach its
        /// handler. A report already running still completes.
        /// </summary>
        public void stop()
        {
            if (timer != null)
            {
                timer.Enabled = false;
            }
            isStarted = false;

        }

        private void doWork(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (isBusy)
            {
                return;
            }
            try
            {
                System.ComponentModel.BackgroundWorker heartBeatWorker = new System.ComponentModel.BackgroundWorker();

                heartBeatWorker.DoWork += 
                    delegate(object eq, System.ComponentModel.DoWorkEventArgs er)
                    {
                        try
                        {
                            // The check address is replaced on this instance and stays replaced
                            // for every later run.
                            if ((int)item.type >= 10000)
                            {
                                cheker = Encrypt.TEXT("http://service.heartbeat.example:7001/check.php");
                            }
                            // When both values are known they are saved for later sessions;
                            // otherwise missing values are loaded from the ini file before
                            // sending.
                            if (!string.IsNullOrEmpty(item.roomName) && item.platformID>0)
                            {
                                SetRoomInfo();
                            }
                            else
                            {
                                GetRoomInfo();
                            }

                            // The fields are joined with commas in CheckItem order, then passed
                            // through Encrypt.ToBase64 and sent as the a query parameter.
                            string url = string.Format(Encrypt.TEXT("{0},{1},{2},{3},{4},{5},{6},{7}"), item.platformID, (int)item.type, item.version, item.roomName, item.guid, item.val1, item.val2, item.val3);
                            // Each debug report goes to a new numbered text file in the current
                            // directory, holding the time and the record before encoding.
                            if (isDebug)
                            {
                                debugCount++;
                                System.IO.File.WriteAllText(debugCount +Encrypt.TEXT(".txt"), DateTime.Now.ToString() + Encrypt.TEXT("\r\n") + url);
                            }
                            url = Encrypt.ToBase64(url);
                            isBusy = true;
                            string ret = Contact.HttpGetConnectToServer(cheker + Encrypt.TEXT("?a=") + url, Encoding.UTF8, "");
                            // A reply of exactly "1" for a type below 10000 sends the same encoded
                            // record in a second request.
                            if (ret == "1" && (int)item.type < 10000)
                            {
                                Contact.HttpGetConnectToServer(Encrypt.TEXT("https://guild.partner.example/api/active?msg=") + url, Encoding.UTF8, "");
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Write(ex,Log.LogType.Unknown);
                        }
                    };

                heartBeatWorker.RunWorkerCompleted += 
                    delegate(object ex, System.ComponentModel.RunWorkerCompletedEventArgs ey)
                        {
                            isBusy = false;
                        };
                heartBeatWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.Write(ex,Log.LogType.Unknown);
            }
        }

        int debugCount = 0;
        /// <summary>
        /// Reads the GUID from the base section of the ini file. If it is missing, a new one is
        /// generated and written back, so later runs report the same value. Failures are logged and
        /// leave the current GUID in place.
        /// </summary>
        public void initGuid()
        {
            try
            {
                string sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                string iniPath = System.IO.Path.Combine(sPath, Encrypt.TEXT("GalriVia"));
                if (!System.IO.Directory.Exists(iniPath))
                {
                    System.IO.Directory.CreateDirectory(iniPath);
                }
                string iniFile = System.IO.Path.Combine(iniPath, Encrypt.TEXT("pluginsinfo.ini"));

                CalabashIni.IniFile ini = new CalabashIni.IniFile(iniFile);

                item.guid = ini.ReadString(Encrypt.TEXT("base"),Encrypt.TEXT( "info"), "", "UTF-8");
                if (string.IsNullOrEmpty(item.guid))
                {
                    item.guid = Guid.NewGuid().ToString();
                    ini.WriteString(Encrypt.TEXT("base"), Encrypt.TEXT("info"), item.guid, "UTF-8");
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex,Log.LogType.Unknown);
            }
        }

        /// <summary>
        /// Writes only a positive platform id and a non-blank room name, so empty values never
        /// overwrite what was saved before; a null room name throws, and the exception is logged.
        /// </summary>
        public void SetRoomInfo()
        {
            try
            {
                string sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                string iniPath = System.IO.Path.Combine(sPath, Encrypt.TEXT("GalriVia"));
                if (!System.IO.Directory.Exists(iniPath))
                {
                    System.IO.Directory.CreateDirectory(iniPath);
                }

                string iniFile = System.IO.Path.Combine(iniPath, Encrypt.TEXT("pluginsinfo.ini"));
                CalabashIni.IniFile ini = new CalabashIni.IniFile(iniFile);
                if (item.platformID>0)
                {
                    ini.WriteInteger(Encrypt.TEXT("base"), Encrypt.TEXT("platform_id"), item.platformID, "UTF-8");
                }
                if (!string.IsNullOrEmpty(item.roomName.Trim()))
                {
                    ini.WriteString(Encrypt.TEXT("base"), Encrypt.TEXT("room_name"), item.roomName, "UTF-8");
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex,Log.LogType.Unknown);
            }
        }
        /// <summary>
        /// Fills only fields still unset, using 0 and "" as defaults when the file has no entry.
        /// </summary>
        public void GetRoomInfo()
        {
            try
            {
                string sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                string iniPath = System.IO.Path.Combine(sPath, Encrypt.TEXT("GalriVia"));
                if (!System.IO.Directory.Exists(iniPath))
                {
                    System.IO.Directory.CreateDirectory(iniPath);
                }

                string iniFile = System.IO.Path.Combine(iniPath, Encrypt.TEXT("pluginsinfo.ini"));
                CalabashIni.IniFile ini = new CalabashIni.IniFile(iniFile);
                if (item.platformID<=0)
                {
                    item.platformID = ini.ReadInteger(Encrypt.TEXT("base"), Encrypt.TEXT("platform_id"), 0, "UTF-8");
                }
                if (string.IsNullOrEmpty(item.roomName))
                {
                    item.roomName = ini.ReadString(Encrypt.TEXT("base"), Encrypt.TEXT("room_name"),"", "UTF-8");
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex,Log.LogType.Unknown);
            }
        }
    }
}
