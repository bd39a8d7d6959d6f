// Stand-in for Unity's Android bridge (AndroidJavaObject/Class/Proxy) and the Java side behind it: the device (UnityPlayer.currentActivity, its package manager and signature) and the channel SDK com.max.channel.sdk.ChannelPlugin.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    // A Java object or class: Java classes are the C# classes below, reached by their Java name.
    public class AndroidJavaObject
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(com.unity3d.player.UnityPlayer) },
            { "com.max.channel.sdk.ChannelPlugin", typeof(com.max.channel.sdk.ChannelPlugin) },
        };

        readonly Type type;
        readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = classes[className];
            instance = Activator.CreateInstance(type, args.Select(Unwrap).ToArray());
        }

        internal AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        internal static Type ClassFor(string className) => classes[className];

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);

        public T Call<T>(string methodName, params object[] args) => Convert<T>(Invoke(methodName, args));

        public T Get<T>(string fieldName) => Convert<T>(type.GetField(fieldName).GetValue(instance));

        public T GetStatic<T>(string fieldName) => Convert<T>(type.GetField(fieldName).GetValue(null));

        object Invoke(string methodName, object[] args)
        {
            object[] a = args.Select(Unwrap).ToArray();
            MethodInfo m = type.GetMethods().First(x => x.Name == methodName && x.GetParameters().Length == a.Length);
            return m.Invoke(instance, a);
        }

        static object Unwrap(object arg) => arg is AndroidJavaObject o ? o.instance : arg;

        internal static AndroidJavaObject Wrap(object value) => value == null ? null : new AndroidJavaObject(value.GetType(), value);

        static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)Wrap(value);
            if (typeof(T) == typeof(AndroidJavaObject[]))
                return (T)(object)((Array)value)?.Cast<object>().Select(Wrap).ToArray();
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(ClassFor(className), null)
        {
        }
    }

    // A C# object standing for a Java interface; the Java side calls its methods by name.
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo m = GetType().GetMethods().First(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            return AndroidJavaObject.Wrap(m.Invoke(this, args));
        }
    }
}

// ---- The Java side: the device ----

namespace android.content.pm
{
    public class Signature
    {
        readonly byte[] bytes;

        public Signature(byte[] bytes)
        {
            this.bytes = bytes;
        }

        // Java's Arrays.hashCode over the signature bytes.
        public int hashCode()
        {
            int h = 1;
            foreach (byte b in bytes)
                h = unchecked(31 * h + (sbyte)b);
            return h;
        }
    }

    public class PackageInfo
    {
        public string versionName;
        public Signature[] signatures;
    }

    public class PackageManager
    {
        public const int GET_SIGNATURES = 64;

        public PackageInfo getPackageInfo(string packageName, int flags)
        {
            PackageInfo info = new PackageInfo { versionName = "1.0" };
            // This device's own signing key: bytes of its own, not the official build's.
            if ((flags & GET_SIGNATURES) != 0)
                info.signatures = new[] { new Signature(Encoding.UTF8.GetBytes("device signature of " + packageName)) };
            return info;
        }
    }
}

namespace android.app
{
    public class Activity
    {
        readonly android.content.pm.PackageManager packageManager = new android.content.pm.PackageManager();

        public android.content.pm.PackageManager getPackageManager() => packageManager;

        public string getPackageName() => "com.example.tower";
    }
}

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static android.app.Activity currentActivity = new android.app.Activity();
    }
}

// ---- The Java side: the channel (sign-in and billing) SDK ----

namespace com.max.channel.sdk
{
    // Signed in from the start; every Pay is answered unpaid (onPayFailed) unless a test has
    // called PayNext, which makes the next Pay succeed with the test's order id.
    public class ChannelPlugin
    {
        public const string UserId = "device-user";

        static string paidOrderId;
        static int orderCount;

        readonly UnityEngine.AndroidJavaProxy listener;
        bool loggedIn = true;

        public ChannelPlugin(android.app.Activity activity, UnityEngine.AndroidJavaProxy listener)
        {
            this.listener = listener;
        }

        // Test hook: the next Pay is paid, under this order id.
        public static void PayNext(string orderId)
        {
            paidOrderId = orderId;
        }

        public void SetDebugLevel(int level) => UnityEngine.Debug.Log("ChannelPlugin SetDebugLevel " + level);

        public void InitChannel(string json) => UnityEngine.Debug.Log("ChannelPlugin InitChannel " + json);

        public bool IsLogin() => loggedIn;

        public void Login()
        {
            loggedIn = true;
            listener.Invoke("onLoginSuccess", new object[] { new JObject { ["UserId"] = UserId }.ToString(Newtonsoft.Json.Formatting.None) });
        }

        public void Logout()
        {
            loggedIn = false;
        }

        // product is the channel config's product JSON (PRODUCT_ID, PRODUCT_NAME, MONEY, ...).
        public void Pay(string product)
        {
            JObject p = JObject.Parse(product);
            string productId = (string)p["PRODUCT_ID"];
            string orderId = paidOrderId ?? "order-" + (++orderCount);
            bool paid = paidOrderId != null;
            paidOrderId = null;

            listener.Invoke("onChargeRequest", new object[] { new JObject
            {
                ["OrderId"] = orderId,
                ["ProductId"] = productId,
                ["CurrencyAmount"] = (string)p["MONEY"] ?? "0",
                ["CurrencyType"] = "CNY",
                ["VirtualCurrencyAmount"] = (string)p["VirtualCurrencyAmount"] ?? "0",
                ["PaymentType"] = "channel",
            }.ToString(Newtonsoft.Json.Formatting.None) });

            if (paid)
                listener.Invoke("onPaySuccess", new object[] { new JObject
                {
                    ["OrderId"] = orderId,
                    ["UserId"] = UserId,
                    ["ProductId"] = productId,
                }.ToString(Newtonsoft.Json.Formatting.None) });
            else
            {   // the channel's own payment screen tells the buyer
                UnityEngine.Debug.Log("ChannelPlugin Pay " + productId + ": unpaid (" + orderId + ")");
                listener.Invoke("onPayFailed", new object[] { "unpaid: " + orderId });
            }
        }

        public void OnPause() => UnityEngine.Debug.Log("ChannelPlugin OnPause");

        public void OnResume() => UnityEngine.Debug.Log("ChannelPlugin OnResume");

        public void OnDestory() => UnityEngine.Debug.Log("ChannelPlugin OnDestory");
    }
}
