/*
 * Fetches a JSON list of ad entries from queryUrl, drops the disabled ones, and shows randomly
 * picked entries in WinForms picture boxes or WPF images, each with a hint and a link.
 * LoadServerModel must succeed before ShowInWinForm or ShowInWPF, since both read
 * serverModel.queryModels. Both display methods pick entry indexes through
 * Lottery.GenerateRandomArray and download each picture once to a file named by the MD5 of its
 * URL, reusing that file later. With isPlay set they repeat the pick and display every 15 seconds;
 * otherwise they run a single round.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Threading;
using Image = System.Windows.Controls.Image;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Documents;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.IO;

namespace GalriVia
{
    public class Adv
    {
        #region "AdvModel类以及相关"
        /// <summary>
        /// Shape of the server's JSON reply; Json.NET fills these public fields by name, and a
        /// field absent from the JSON keeps the default set here, so a list counts as enabled
        /// unless the reply says otherwise.
        /// </summary>
        public class ServerModel
        {
            public bool isPlay = false;
            public bool isEnabled = true;
            public List<QueryModel> queryModels = new List<QueryModel>();
        }

        /// <summary>
        /// One ad entry: picUrl is the picture to download, hint becomes the tooltip, and linkUrl
        /// is passed along with it (as the WinForms delegate argument or the WPF Image.Tag);
        /// entries with isEnabled false are removed by LoadServerModel.
        /// </summary>
        public class QueryModel
        {
            public string picUrl;
            public string hint;
            public string linkUrl;
            public int weight;
            public bool isEnabled = true;
        }

        public class AdvModel
        {
            /// <summary>
            /// Called once per picture box per round on the background worker's thread, with the
            /// box, the cached picture path, the hint and the link, so it must switch to the form's
            /// thread itself before touching the control.
            /// </summary>
            public delegate void AdvPictureBoxDelegate(PictureBox pictureBox, string address, string text, string linkUrl);

            public int queryPicCount = 1;
            public ServerModel serverModel;

            public string queryUrl = "";
            /// <summary>
            /// pictureBoxes drive the WinForms display and images the WPF one; their counts set how
            /// many entries are shown per round.
            /// </summary>
            public List<PictureBox> pictureBoxes = new List<PictureBox>();
            public List<Image> images = new List<Image>();

            public int getMaxSize()
            {
                return pictureBoxes.Count();
            }

            /// <summary>
            /// 加载服务端内容
            /// 从中获获取请求数量等内容
            /// </summary>
            public bool LoadServerModel()
            {
                // Without a URL nothing is fetched and serverModel stays as it was.
                if (string.IsNullOrEmpty(queryUrl))
                {
                    return false;
                }

                string connectJsonStr = Contact.HttpGetConnectToServer(queryUrl, System.Text.Encoding.UTF8, "");
                var queryServerModel = GenerateServerModel(connectJsonStr);
                // An empty or unparseable reply also leaves the current serverModel untouched.
                if (queryServerModel == null)
                {
                    return false;
                }

                // A disabled list only clears the isEnabled flag of the list already held and
                // keeps its entries; with none held yet, the disabled list is taken.
                if (!queryServerModel.isEnabled)
                {
                    //这个不广告显示
                    this.serverModel = this.serverModel ?? queryServerModel;
                    this.serverModel.isEnabled = false;
                    return true;
                }

                // Disabled entries are gathered first and removed afterwards, because removing
                // from a List while a foreach enumerates it throws InvalidOperationException.
                // Example: entries A, B (disabled), C leave A and C.
                List<QueryModel> removePics = new List<QueryModel>();
                //移除在查询中不允许显示的
                foreach (var pic in queryServerModel.queryModels)
                {
                    if (!pic.isEnabled)
                    {
                        removePics.Add(pic);
                    }
                }
                foreach(var removePic in removePics)
                {
                    queryServerModel.queryModels.Remove(removePic);
                }

                // The filtered list replaces the previous one wholesale, so entries missing from
                // the new reply disappear.
                this.serverModel = queryServerModel;
                return true;
            }

            /// <summary>
            /// 刷新显示图像至Winform中
            /// </summary>
            /// <param name="refreshAdvPictureBox"></param>
            /// <param name="isPlay"></param>
            public void ShowInWinForm(AdvPictureBoxDelegate refreshAdvPictureBox,bool isPlay)
            {
                // The loop runs on a BackgroundWorker so downloads and the 15-second sleep stay
                // off the caller's thread; the method returns right after starting it.
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += delegate(object sender, DoWorkEventArgs e)
                {
                    while (true) 
                    {
                        int picCount = pictureBoxes.Count();
                        // serverModel must already be set, and lotteryList must hold at least one
                        // index per picture box, each below serverPicCount, for the indexing below
                        // to succeed.
                        int serverPicCount = serverModel.queryModels.Count();
                        var lotteryList = Lottery.GenerateRandomArray(serverPicCount, picCount);


                        for (int i = 0; i < pictureBoxes.Count(); i++)
                        {
                            var lottery = lotteryList[i];
                            var url = serverModel.queryModels[lottery].picUrl;
                            // The URL's MD5 is the cache file name, so the same URL maps to the
                            // same file in every round and is downloaded only while that file is
                            // absent.
                            var cacheFileName = MD5String.GetMD5String(url);
                            var path = Path.Combine(Environment.GetEnvironmentVariable(Encrypt.TEXT("TMP")), cacheFileName);
                            if (!System.IO.File.Exists(path))
                            {
                                // A failed download is ignored; the path is still passed to the
                                // delegate even if no file exists there.
                                try
                                {
                                    Network.DownloadImage(url, path);
                                }
                                catch
                                {

                                }
                            }

                            refreshAdvPictureBox(pictureBoxes[i], path, serverModel.queryModels[lottery].hint, serverModel.queryModels[lottery].linkUrl);
                        }

                        //如果没有定时刷新，就直接退出了，循环广告只在定时刷新中使用
                        if (isPlay)
                        {
                            System.Threading.Thread.Sleep(15000);
                        }
                        else
                        {
                            break;
                        }
                    }
                };

                backgroundWorker.RunWorkerAsync();
            }
            /// <summary>
            /// 刷新显示图像至WPF中
            /// </summary>
            /// <param name="dispatcher"></param>
            /// <param name="isPlay"></param>
            public void ShowInWPF(Dispatcher dispatcher,bool isPlay)
            {
                // Both lists are captured by the worker's handlers: DoWork rebuilds them each
                // round on the worker thread and the completion handler reads them afterwards,
                // carrying one round's picks from download to display.
                List<int> lotteryList = null;
                List<string> picPathList = null;
                //更新图片副线程
                BackgroundWorker updatePicWorker = new BackgroundWorker();
                updatePicWorker.DoWork += delegate(object sender, DoWorkEventArgs e)
                {

                    //图片位置随机设置
                    int picCount = images.Count();
                    int serverPicCount = serverModel.queryModels.Count();
                    lotteryList = Lottery.GenerateRandomArray(serverPicCount, picCount);

                    picPathList = new List<string>();
                    //下载图片
                    for (int i = 0; i < images.Count(); i++)
                    {
                        var lottery = lotteryList[i];
                        var picUrl = serverModel.queryModels[lottery].picUrl;
                        string cacheFileName = MD5String.GetMD5String(picUrl);
                        string path = Path.Combine(Environment.GetEnvironmentVariable(Encrypt.TEXT("TMP")), cacheFileName);
                        if (!System.IO.File.Exists(path))
                        {
                            try
                            {
                                Network.DownloadImage(picUrl, path);
                            }
                            catch
                            {

                            }
                        }
                        picPathList.Add(path);
                    }
                };
                updatePicWorker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
                {
                    // Image properties are set through the dispatcher because WPF controls may
                    // only be touched from the thread that owns them.
                    dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        (System.Threading.ThreadStart)delegate()
                        {
                            // RunWorkerCompleted is raised even when DoWork throws, so this guards
                            // the first round against lists that were never assigned.
                            if (lotteryList != null && picPathList != null)
                            {
                                for (int i = 0; i < images.Count(); i++)
                                {
                                    // A picture that failed to download keeps the ad shown before.
                                    if (!System.IO.File.Exists(picPathList[i]))
                                    {
                                        continue;
                                    }
                                    //更新lottery URL内容
                                    var lottery = lotteryList[i];
                                    var image = images[i];

                                    System.Windows.Controls.TextBlock tooltip = new System.Windows.Controls.TextBlock();
                                    tooltip.Text = serverModel.queryModels[lottery].hint;
                                    image.ToolTip = tooltip;
                                    image.Tag = serverModel.queryModels[lottery].linkUrl;

                                    // UriSource must be set between BeginInit and EndInit for
                                    // BitmapImage to load the cached file.
                                    BitmapImage bitmap = new BitmapImage();
                                    bitmap.BeginInit();
                                    bitmap.UriSource = new System.Uri(picPathList[i], System.UriKind.RelativeOrAbsolute);
                                    bitmap.EndInit();
                                    image.Source = bitmap;
                                }
                            }
                        }
                    );
                };

                //第一次先加载
                updatePicWorker.RunWorkerAsync();
                // With isPlay true this loop has no exit, so the call does not return; every 15
                // seconds it restarts the worker unless the previous round is still busy, since
                // RunWorkerAsync on a busy worker throws InvalidOperationException.
                while(isPlay){

                    //如果运行了的话，就可以循环广告了
                    System.Threading.Thread.Sleep(15000);
                    if (updatePicWorker != null && !updatePicWorker.IsBusy)
                    {
                        updatePicWorker.RunWorkerAsync();
                    }
                }
            }

        }
        #endregion
        /// <summary>
        /// Serializes every public field, including each entry list, into the JSON form that
        /// GenerateServerModel reads back.
        /// </summary>
        public static string ServerModelToJson(ServerModel serverModel) 
        {
            return JsonConvert.SerializeObject(serverModel);
        }

        /// <summary>
        /// 将Json中的数据转化为能显示的内容
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static ServerModel GenerateServerModel(string json) 
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            // Any JSON that Json.NET cannot map to ServerModel yields null, as does a literal null
            // value, which the as-cast passes through as null.
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                StringReader reader = new StringReader(json);
                object readReturn = serializer.Deserialize(new JsonTextReader(reader),typeof(ServerModel));
                return readReturn as ServerModel;
            }
            catch { return null; }
        } 
    }
}
