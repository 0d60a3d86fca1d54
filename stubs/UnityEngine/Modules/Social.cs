// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms) and legacy Analytics: a platform that can be replaced, events logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile { }
    public interface ILocalUser : IUserProfile { bool authenticated { get; } }
    public interface ISocialPlatform { ILocalUser localUser { get; } }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        // Until a platform (e.g. PlayGamesPlatform.Activate) takes over, a local one with nobody signed in.
        public static ISocialPlatform Active { get => active ??= new Local(); set => active = value; }
        public static ILocalUser localUser => Active.localUser;

        class Local : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public bool authenticated => false;
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("[Analytics] " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value))));
            return AnalyticsResult.Ok;
        }
    }
}
