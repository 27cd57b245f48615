// Stand-in for the Unity engine: Android bridge (AndroidJavaClass/AndroidJavaObject) with no device; the game's Java activity answers through UnitySendMessage into the platform behaviour, and its billing answers unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>
        /// The store's answer to a purchase: not paid. Only a test sets it.
        /// </summary>
        public static bool PurchasesPaid = false;

        // The game object the activity's UnitySendMessage calls go to.
        private const string Receiver = "LordenixGooglePlatform";

        private static readonly string mPushToken = Guid.NewGuid().ToString("N");
        private static bool mIsTourist = true;

        protected string mClassName;

        /// <summary>
        /// Only the class name is kept here, and no Java object is created, unlike Unity, which
        /// builds the named Java object through JNI.
        /// </summary>
        public AndroidJavaObject(string className)
        {
            mClassName = className;
        }

        /// <summary>
        /// No Java field is read in this stub: asking for an AndroidJavaObject gives a new object
        /// named class plus field, unlike Unity, which reads the static field through JNI.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            object value = null;
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                value = new AndroidJavaObject(mClassName + "." + fieldName);
            }
            return (T)value;
        }

        /// <summary>
        /// Only the listed names get an answer here, queued for a later frame; any other name does
        /// nothing, unlike Unity, which invokes the named Java method through JNI.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            string udid = Environment.MachineName;
            switch (methodName)
            {
                case "U3DSDKInit":
                    System.Reflection.AssemblyName app = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(AndroidJavaObject).Assembly).GetName();
                    UnitySendMessage("U3D_initCallBack", "1,init|" + mPushToken + "," + udid + "," + app.Name + "," + app.Version
                        + ",android," + Environment.OSVersion.Platform + "," + Environment.OSVersion.Version + ",00:00:00:00:00:00");
                    break;
                case "U3DSDKLogin":
                    UnitySendMessage("U3D_loginCallBack", "1,login|" + mPushToken + "," + Guid.NewGuid().ToString("N") + "," + mIsTourist + "," + udid);
                    break;
                case "U3DSDKLogout":
                    UnitySendMessage("U3D_logoutCallBack", "1,logout");
                    break;
                case "U3DSDKPay":
                    // args: price, server code, role id, "pid|order|rune id|active id"
                    string[] order = args[3].ToString().Split('|');
                    if (PurchasesPaid)
                    {
                        UnitySendMessage("U3D_payCallBack", "1,paid," + order[1] + "|" + order[0] + "," + Guid.NewGuid().ToString("N") + "," + order[2] + "," + order[3]);
                    }
                    else
                    {
                        UnitySendMessage("U3D_payCallBack", "0,purchase not completed");
                    }
                    break;
                case "U3DSDKExtraFuntion":
                    if (args.Length > 0 && args[0].Equals("Binding"))
                    {
                        mIsTourist = false;
                        UnitySendMessage("U3D_bindingCallBack", "1,binding");
                    }
                    else if (args.Length > 0 && args[0].Equals("BindingState"))
                    {
                        UnitySendMessage("U3D_getBindingStateCallBack", "1,state," + mIsTourist + "," + udid);
                    }
                    break;
            }
        }

        // As on a device, the message reaches the behaviour on a later frame, not inside the call.
        private static void UnitySendMessage(string method, string data)
        {
            AndroidJavaBridge.Post(Receiver, method, data);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    internal class AndroidJavaBridge : MonoBehaviour
    {
        private static readonly Queue<string[]> mMessages = new Queue<string[]>();
        private static AndroidJavaBridge mInstance;

        public static void Post(string receiver, string method, string data)
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("AndroidJavaBridge");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<AndroidJavaBridge>();
                mMessages.Clear();
            }
            mMessages.Enqueue(new string[] { receiver, method, data });
        }

        private void Update()
        {
            int count = mMessages.Count;
            for (int i = 0; i < count; i++)
            {
                string[] message = mMessages.Dequeue();
                GameObject receiver = GameObject.Find(message[0]);
                if (receiver != null)
                {
                    receiver.SendMessage(message[1], message[2]);
                }
            }
        }
    }
}
