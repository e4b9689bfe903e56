using System.Runtime.InteropServices;

#if UNITY_IPHONE
using UnityEngine;
using System.Collections.Generic;

public class F84Ooyala
{
    private static string s_assetBaseURL;
    private static string s_pCode;
    private static string s_domain;

    [DllImport("__Internal")]
    private static extern void F84Ooyala_Show(string pCode, string domain, string videoID);


    public class Video
    {
        private string m_videoID;
        private string m_title;
        private string m_thumbnailURL;
        private Texture2D m_thumbnailTexture;

        public Video(string videoID, string title, string thumbnailURL)
        {
            m_videoID = videoID;
            m_title = title;
            m_thumbnailURL = thumbnailURL;
        }

        public string VideoID
        {
            get { return m_videoID; }
        }

        public string Title
        {
            get { return m_title; }
        }

        public string Thumbnail
        {
            get { return m_thumbnailURL; }
        }

        public Texture2D ThumbnailTexture
        {
            get { return m_thumbnailTexture; }
            set { m_thumbnailTexture = value; }
        }
    }

    private static List<Video> s_videos = new List<Video>();
    public static List<Video> Videos
    {
        get { return s_videos; }
    }

    public static string AssetBaseUrl
    {
        get { return s_assetBaseURL; }
    }

    public static void Initialize(string assetBaseURL, string pCode, string domain)
    {
        s_assetBaseURL = assetBaseURL;
        s_pCode = pCode;
        s_domain = domain;
    }

    public static void Show(string videoID)
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            F84Ooyala_Show(s_pCode, s_domain, videoID);
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass ("com.f84games.f84ooyala.Ooyala");
            using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var act = actClass.GetStatic<AndroidJavaObject>("currentActivity")) 
            {
                jc.CallStatic("Show", s_pCode, videoID, s_domain);
            }
        }
    }
}
#endif
