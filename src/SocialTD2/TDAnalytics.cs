/*
 * Sends gameplay, economy and screen-time analytics to Firebase Analytics, and each named event
 * method also sends a matching Google Analytics hit. Init must run first: it sets IsOpen from the
 * LockScene singleton, and every public method does nothing while IsOpen is false, which is its
 * default. The first Init call that finds reporting enabled checks Firebase dependencies, repairs
 * them asynchronously if needed, and then sets up collection and the user id. The generic LogEvent
 * overloads wrap values in FireBaseParameter and convert them in logEvent, while the named methods
 * build Firebase Parameters directly. LogSession reads per-scene time from the user's
 * AnalyticsData, reports it and resets it.
 */
#define E_LOG

using Firebase;
using Firebase.Analytics;
using Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SocialTD2
{
    /// <summary>
    /// Holds no event state of its own beyond the gating flags; each call turns its arguments
    /// straight into outgoing events.
    /// </summary>
    public class TDAnalytics
    {
        /// <summary>
        /// Set once, on the first Init call that runs with IsOpen true, so the dependency check and
        /// Firebase setup happen at most once per instance.
        /// </summary>
        private bool isInit;

        /// <summary>
        /// Public and writable, so other code can switch reporting on or off after Init; every
        /// reporting method reads it on each call.
        /// </summary>
        public bool IsOpen;

        /// <summary>
        /// Starts as UnavailableOther and is overwritten by the dependency checks in Init and in
        /// its continuation.
        /// </summary>
        private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

        public TDAnalytics()
        {
        }

        /// <summary>
        /// Safe to call more than once: IsOpen is recomputed every time, but the Firebase setup
        /// runs only on the first call that finds reporting open.
        /// </summary>
        public void Init()
        {
            // Reporting is open only when the scene is not in test mode and the analytics switch
            // is on; both flags come from the LockScene singleton.
            IsOpen = !SingletonMonoBehaviour<LockScene>.Instance.IsTest && SingletonMonoBehaviour<LockScene>.Instance.OpenAnalytics;
            if (IsOpen)
            {
                // A first call made while reporting is closed leaves isInit false, so a later call
                // with reporting open still sets Firebase up.
                if (!isInit)
                {
                    isInit = true;
                    // When dependencies are already available, Firebase is set up right away on
                    // this thread; otherwise the repair step below runs first.
                    dependencyStatus = FirebaseApp.CheckDependencies();
                    if (dependencyStatus != DependencyStatus.Available)
                    {
                        // The continuation runs when the repair task finishes, after Init has
                        // returned. IsOpen is already true by then, so event methods, which check
                        // only IsOpen, can reach Firebase before InitializeFirebase has run.
                        FirebaseApp.FixDependenciesAsync().ContinueWith((Task task) =>
                        {
                            // Checks again after the repair, because finishing the task does not
                            // by itself mean every dependency became available.
                            dependencyStatus = FirebaseApp.CheckDependencies();
                            if (dependencyStatus == DependencyStatus.Available)
                            {
                                InitializeFirebase();
                            }
                            else
                            {
                                // The failing status is logged and no setup is done; isInit stays
                                // true, so later Init calls do not retry.
                                Log.Error(string.Concat("Could not resolve all Firebase dependencies: ", dependencyStatus));
                            }
                        });
                    }
                    else
                    {
                        InitializeFirebase();
                    }
                }
            }
        }

        /// <summary>
        /// Converts loose values into parameters named by their position. For example, args (5,
        /// 2.5f, "x") gives Param0 = 5 and Param2 = "x": the float matches no case and is dropped,
        /// but its index is still used up. A call such as LogEvent("e", "a", 3) binds to the long
        /// overload below, not to this one.
        /// </summary>
        public void LogEvent(string eventName, params object[] args)
        {
            if (IsOpen)
            {
                try
                {
                    // Checks the test flag again on each call, since it may have changed after
                    // Init set IsOpen.
                    if (!SingletonMonoBehaviour<LockScene>.Instance.IsTest)
                    {
                        // With no arguments, or a null array, the event is sent with an empty
                        // parameter array, which logEvent sends as a bare event name.
                        if (args == null || (int)args.Length <= 0)
                        {
                            logEvent(eventName, new FireBaseParameter[0]);
                        }
                        else
                        {
                            List<FireBaseParameter> fireBaseParameters = new List<FireBaseParameter>();
                            for (int i = 0; i < args.Length; i++)
                            {
                                // An int is widened to long, because Firebase parameters here are
                                // built only as string, long or double values.
                                if (args[i] is int)
                                {
                                    fireBaseParameters.Add(new FireBaseParameter(string.Concat("Param", i), (long)((int)args[i])));
                                }
                                else if (args[i] is long)
                                {
                                    fireBaseParameters.Add(new FireBaseParameter(string.Concat("Param", i), (long)args[i]));
                                }
                                else if (args[i] is string)
                                {
                                    // Only strings use ToString here; other reference types are
                                    // skipped rather than converted to text.
                                    fireBaseParameters.Add(new FireBaseParameter(string.Concat("Param", i), args[i].ToString()));
                                }
                                else if (args[i] is FireBaseParameter)
                                {
                                    // A ready-made FireBaseParameter keeps its own name, so names
                                    // such as Param0 and custom names can appear in one event.
                                    fireBaseParameters.Add(args[i] as FireBaseParameter);
                                }
                            }
                            // If no argument matched a supported type, the array is empty and the
                            // event goes out with no parameters.
                            logEvent(eventName, fireBaseParameters.ToArray());
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any exception raised while building or sending is logged instead of thrown,
                    // so a bad argument never reaches the caller.
                    Log.Error(exception);
                }
            }
        }

        /// <summary>
        /// Sends one string parameter with a caller-chosen name. Unlike the params overload, it
        /// does not check the test flag again and does not catch exceptions.
        /// </summary>
        public void LogEvent(string eventName, string paramName, string value)
        {
            if (IsOpen)
            {
                Log.Info("[Firebase] Event name: " + eventName + "\nParamname: " + paramName + "\nValue: " + value);
                logEvent(eventName, new FireBaseParameter[] { new FireBaseParameter(paramName, value) });
            }
        }

        /// <summary>
        /// Chosen by the compiler for int and long values; an int reaches Firebase as a long
        /// parameter.
        /// </summary>
        public void LogEvent(string eventName, string paramName, long value)
        {
            if (IsOpen)
            {
                Log.Info("[Firebase] Event name: " + eventName + "\nParamname: " + paramName + "\nValue: " + value);
                logEvent(eventName, new FireBaseParameter[] { new FireBaseParameter(paramName, value) });
            }
        }

        /// <summary>
        /// Takes double values, and float values widen to double.
        /// </summary>
        public void LogEvent(string eventName, string paramName, double value)
        {
            if (IsOpen)
            {
                Log.Info("[Firebase] Event name: " + eventName + "\nParamname: " + paramName + "\nValue: " + value);
                logEvent(eventName, new FireBaseParameter[] { new FireBaseParameter(paramName, value) });
            }
        }

        /// <summary>
        /// Shared sink for the LogEvent overloads: it sends a bare event when there are no
        /// parameters and otherwise converts each wrapper in order.
        /// </summary>
        private void logEvent(string eventName, params FireBaseParameter[] args)
        {
            if (args == null || (int)args.Length <= 0)
            {
                FirebaseAnalytics.LogEvent(eventName);
            }
            else
            {
                List<Parameter> parameters = new List<Parameter>();
                for (int i = 0; i < args.Length; i++)
                {
                    // A null element would throw here; the params overload never adds one, because
                    // a null argument fails every type test.
                    parameters.Add(args[i].GetParameter());
                }
                FirebaseAnalytics.LogEvent(eventName, parameters.ToArray());
            }
        }

        /// <summary>
        /// Reports the five scene sessions in a fixed order: hero, upgrade, shop, quest,
        /// encyclopedia. Each one is sent only if it exists and has time above zero. Flow gem is
        /// then sent on every call, even when no session was reported.
        /// </summary>
        public void LogSession()
        {
            if (IsOpen)
            {
                AnalyticsData analyticDatum = BaseUser.Instance.AnalyticData;
                AnalyticsSessionData session = analyticDatum.GetSession(AnalyticsData.SessionType.HeroScene);
                // A missing session or one with no time gives no event, so a second LogSession
                // call without new time sends only flow gem.
                if (session != null && session.time > 0)
                {
                    // The stored time is divided by 60 before conversion, and the session count is
                    // sent unchanged.
                    HeroSession(session.number, Convert.ToInt64(session.time / 60));
                    // Only the time is reset; the session number stays as it is, so later reports
                    // show a running count next to time that is counted afresh.
                    session.time = 0;
                }
                session = analyticDatum.GetSession(AnalyticsData.SessionType.UpgradeScene);
                if (session != null && session.time > 0)
                {
                    UpgradeSession(session.number, Convert.ToInt64(session.time / 60));
                    session.time = 0;
                }
                session = analyticDatum.GetSession(AnalyticsData.SessionType.ShopScene);
                if (session != null && session.time > 0)
                {
                    ShopSession(session.number, Convert.ToInt64(session.time / 60));
                    session.time = 0;
                }
                session = analyticDatum.GetSession(AnalyticsData.SessionType.QuestScene);
                if (session != null && session.time > 0)
                {
                    QuestSession(session.number, Convert.ToInt64(session.time / 60));
                    session.time = 0;
                }
                session = analyticDatum.GetSession(AnalyticsData.SessionType.EncyclopediaScene);
                if (session != null && session.time > 0)
                {
                    EncyclopediaSession(session.number, Convert.ToInt64(session.time / 60));
                    session.time = 0;
                }
                // The value is read from AnalyticsData on each call, and nothing is reset here.
                float flowGem = analyticDatum.GetFlowGem();
                FlowGem(flowGem);
            }
        }

        /// <summary>
        /// Runs once, either straight from Init or from the dependency-repair continuation.
        /// </summary>
        private void InitializeFirebase()
        {
            Log.Info("Enabling data collection.");
            // Collection is switched on explicitly before any user data is set.
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            Log.Info("Set user properties.");
            // The sign-up method is always the fixed text Google, whatever login the user used.
            FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");
            string userID = SingletonMonoBehaviour<SocialManager>.Instance.Logins.GetUserID();
            // With no id, the user id becomes the prefix text followed by the empty value; for a
            // null id the result is just the prefix with its trailing space.
            if (string.IsNullOrEmpty(userID))
            {
                FirebaseAnalytics.SetUserId(string.Concat("User_Not_Autheticate: ", userID));
            }
            else
            {
                FirebaseAnalytics.SetUserId(userID);
            }
        }

        /// <summary>
        /// Sends gem spending to both services. Firebase gets the exact value as a double, while
        /// Google Analytics needs a whole number.
        /// </summary>
        public void UseGem(float gem)
        {
            if (IsOpen)
            {
                Log.Info("Use Gem: " + gem);
                FirebaseAnalytics.LogEvent("use_gem", new Parameter[] { new Parameter("gem", (double)gem) });
                // Convert.ToInt64 rounds a float to the nearest whole number, with ties going to
                // the even number, so 2.5 is sent as 2 and 3.5 as 4, while Firebase still gets
                // 2.5.
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory("use_gem").SetEventAction("gem").SetEventValue((long)Convert.ToInt64(gem)));
            }
        }

        /// <summary>
        /// Same shape as UseGem, under flow_gem with a count parameter; LogSession calls it at the
        /// end of every report.
        /// </summary>
        public void FlowGem(float gem)
        {
            if (IsOpen)
            {
                Log.Info("Flow Gem: " + gem);
                FirebaseAnalytics.LogEvent("flow_gem", new Parameter[] { new Parameter("count", (double)gem) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory("flow_gem").SetEventAction("count").SetEventValue((long)Convert.ToInt64(gem)));
            }
        }

        /// <summary>
        /// Every map gets its own event name, and start, fail, victory and win percentage are told
        /// apart by their parameter or action names.
        /// </summary>
        public void StartMap(float id, string mode)
        {
            if (IsOpen)
            {
                Log.Info(string.Concat("Start Map id: ", id, " mode ", mode));
                // The float id is turned into text by string concatenation, so 3 gives map_3 and
                // 1.5 gives map_1.5.
                FirebaseAnalytics.LogEvent(string.Concat("map_", id), new Parameter[] { new Parameter("mode_start", mode) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory(string.Concat("map_", id)).SetEventAction("mode_start").SetEventLabel(mode));
            }
        }

        /// <summary>
        /// Same event name as StartMap for the same id, with the mode stored under mode_fail.
        /// </summary>
        public void FailMap(float id, string mode)
        {
            if (IsOpen)
            {
                Log.Info("Fail Map id: " + id + " mode: " + mode);
                FirebaseAnalytics.LogEvent(string.Concat("map_", id), new Parameter[] { new Parameter("mode_fail", mode) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory(string.Concat("map_", id)).SetEventAction("mode_fail").SetEventLabel(mode));
            }
        }

        /// <summary>
        /// Sends one Firebase event carrying two parameters, but two separate Google Analytics
        /// hits, because each hit holds a single action and value.
        /// </summary>
        public void CompleteMap(float id, string mode, float gem)
        {
            if (IsOpen)
            {
                Log.Info(string.Concat("Complete map event id:", id, " mode: ", mode, " gem: ", gem));
                // The gem parameter name includes the mode, so each mode gets its own gem
                // parameter.
                FirebaseAnalytics.LogEvent(string.Concat("map_", id), new Parameter[]
                {
                    new Parameter("mode_victory", mode),
                    new Parameter(string.Concat("gem_play_map_", mode), (double)gem)
                });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory(string.Concat("map_", id)).SetEventAction("mode_victory").SetEventLabel(mode));
                // The gem value is rounded as in UseGem before it goes to Google Analytics.
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory(string.Concat("map_", id)).SetEventAction(string.Concat("gem_play_map_", mode)).SetEventValue((long)Convert.ToInt64(gem)));
            }
        }

        /// <summary>
        /// Firebase receives the mode as the parameter value; number reaches only the Google
        /// Analytics hit, as its event value.
        /// </summary>
        public void WinPercentage(int id, int number, string mode)
        {
            if (IsOpen)
            {
                Log.Info(string.Concat("Pass map event id:", id, " number: ", number, " mode: ", mode));
                // The integer id concatenates without decimals, so map 7 gives map_7, the same
                // name StartMap uses for a float id of 7.
                FirebaseAnalytics.LogEvent(string.Concat("map_", id), new Parameter[] { new Parameter(string.Concat("win_percentage_", mode), mode) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory(string.Concat("map_", id)).SetEventAction(string.Concat("win_percentage_", mode)).SetEventValue((long)Convert.ToInt64(number)));
            }
        }

        /// <summary>
        /// Sends the count and time from LogSession. The session methods below all share this shape
        /// and differ only in their event names.
        /// </summary>
        public void ShopSession(int count, long time)
        {
            if (IsOpen)
            {
                Log.Info(string.Concat("Shop session cound: ", count, " time ", time));
                FirebaseAnalytics.LogEvent("shop_session", new Parameter[] { new Parameter("count", (long)count), new Parameter("time", time) });
                // The chain sets action and value a second time on the same builder before one hit
                // is sent, while Firebase gets count and time as two parameters.
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory("shop_session").SetEventAction("count").SetEventValue((long)Convert.ToInt64(count))
                    .SetEventAction("time")
                    .SetEventValue(time));
            }
        }

        /// <summary>
        /// Same as ShopSession, under encyclopedia_session.
        /// </summary>
        public void EncyclopediaSession(int count, long time)
        {
            if (IsOpen)
            {
                Log.Info(string.Concat("Encyclopedia session cound: ", count, " time ", time));
                FirebaseAnalytics.LogEvent("encyclopedia_session", new Parameter[] { new Parameter("count", (long)count), new Parameter("time", time) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory("encyclopedia_session").SetEventAction("count").SetEventValue((long)Convert.ToInt64(count))
                    .SetEventAction("time")
                    .SetEventValue(time));
            }
        }

        /// <summary>
        /// Same as ShopSession, under upgrade_session.
        /// </summary>
        public void UpgradeSession(int count, long time)
        {
            if (IsOpen)
            {
                Log.Info(string.Concat("Upgrade session cound:", count, " time ", time));
                FirebaseAnalytics.LogEvent("upgrade_session", new Parameter[] { new Parameter("count", (long)count), new Parameter("time", time) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory("upgrade_session").SetEventAction("count").SetEventValue((long)Convert.ToInt64(count))
                    .SetEventAction("time")
                    .SetEventValue(time));
            }
        }

        /// <summary>
        /// Same as ShopSession, under hero_session.
        /// </summary>
        public void HeroSession(int count, long time)
        {
            if (IsOpen)
            {
                Log.Info(string.Concat("Hero session cound:", count, " time ", time));
                FirebaseAnalytics.LogEvent("hero_session", new Parameter[] { new Parameter("count", (long)count), new Parameter("time", time) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory("hero_session").SetEventAction("count").SetEventValue((long)Convert.ToInt64(count))
                    .SetEventAction("time")
                    .SetEventValue(time));
            }
        }

        /// <summary>
        /// Internal, unlike the other session methods, so only code in the same assembly can call
        /// it directly.
        /// </summary>
        internal void QuestSession(int count, long time)
        {
            if (IsOpen)
            {
                Log.Info(string.Concat("Quest session cound:", count, " time ", time));
                FirebaseAnalytics.LogEvent("quest_session", new Parameter[] { new Parameter("count", (long)count), new Parameter("time", time) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory("quest_session").SetEventAction("count").SetEventValue((long)Convert.ToInt64(count))
                    .SetEventAction("time")
                    .SetEventValue(time));
            }
        }

        /// <summary>
        /// The tap count goes to Firebase as count, but to Google Analytics under the action name
        /// time.
        /// </summary>
        public void ClickBtnSpeed(int count)
        {
            if (IsOpen)
            {
                Log.Info("Click btn speed event");
                FirebaseAnalytics.LogEvent("btn_x1_x2", new Parameter[] { new Parameter("count", (long)count) });
                // The int widens to long directly, with no rounding step.
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory("btn_x1_x2").SetEventAction("time").SetEventValue((long)count));
            }
        }

        /// <summary>
        /// Same shape as ClickBtnSpeed, under btn_pause.
        /// </summary>
        public void ClickBtnPause(int count)
        {
            if (IsOpen)
            {
                Log.Info("Click btn pause event");
                FirebaseAnalytics.LogEvent("btn_pause", new Parameter[] { new Parameter("count", (long)count) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory("btn_pause").SetEventAction("time").SetEventValue((long)count));
            }
        }

        /// <summary>
        /// The tower name picks the event name; id is used only in the local log line. The other
        /// list supplies up to two branch counts, and any entries after the second are ignored.
        /// </summary>
        public void UseTower(int id, string name, int count, List<int> other)
        {
            if (IsOpen)
            {
                // Both branch counts default to 0, so the branch parameters are always present
                // even when other is null or empty.
                int branch0Count = 0;
                int branch1Count = 0;
                if (other != null && other.Count > 0)
                {
                    branch0Count = other[0];
                    // A list with one entry reports 0 for the second branch. A null or empty
                    // list reports 0 for both branches.
                    branch1Count = other.Count > 1 ? other[1] : 0;
                }
                Log.Info(string.Concat(new object[] { "Use tower event id: ", id, " count: ", count, " count0: ", branch0Count, " count1: ", branch1Count }));
                // The event name depends on the tower name, so every tower gets its own event
                // carrying the same three parameters.
                FirebaseAnalytics.LogEvent(string.Concat("use_tower_", name), new Parameter[] { new Parameter("count", (long)count), new Parameter("branch_0", (long)branch0Count), new Parameter("branch_1", (long)branch1Count) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory(string.Concat("use_tower_", name)).SetEventAction("count").SetEventValue((long)count)
                    .SetEventAction("branch_0")
                    .SetEventValue((long)branch0Count)
                    .SetEventAction("branch_1")
                    .SetEventValue((long)branch1Count));
            }
        }

        /// <summary>
        /// The item name picks the event name, and only the count is sent; id appears only in the
        /// log.
        /// </summary>
        public void UsePowerItem(int id, string name, int count)
        {
            if (IsOpen)
            {
                Log.Info(string.Concat("Use power event id:", id, " name: ", name, "count: ", count));
                FirebaseAnalytics.LogEvent(string.Concat("use_power_", name), new Parameter[] { new Parameter("count", (long)count) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory(string.Concat("use_power_", name)).SetEventAction("count").SetEventValue((long)count));
            }
        }

        /// <summary>
        /// Unlike UsePowerItem, the id is sent as the parameter value.
        /// </summary>
        public void BuyItem(int id, string name)
        {
            if (IsOpen)
            {
                Log.Info("Buy power event id: " + id + " name: " + name);
                FirebaseAnalytics.LogEvent(string.Concat("buy_item_", name), new Parameter[] { new Parameter("id", (long)id) });
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory(string.Concat("buy_item_", name)).SetEventAction("id").SetEventValue((long)id));
            }
        }

        /// <summary>
        /// The id argument is not sent or logged; eventName forms both the event-name suffix and
        /// the Firebase parameter value.
        /// </summary>
        public void ClickItem(int id, string eventName)
        {
            if (IsOpen)
            {
                Log.Info("click power event name: " + eventName);
                FirebaseAnalytics.LogEvent(string.Concat("click_item_", eventName), new Parameter[] { new Parameter("name", eventName) });
                // The Google Analytics hit carries only a category, with no action, label or value
                // set.
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory(string.Concat("click_item_", eventName)));
            }
        }

        /// <summary>
        /// Firebase gets only the hero name under a single select_hero event; the id reaches only
        /// Google Analytics.
        /// </summary>
        public void SelectHero(int id, string name)
        {
            if (IsOpen)
            {
                Log.Info("select hero event id: " + id + " name: " + name);
                FirebaseAnalytics.LogEvent("select_hero", new Parameter[] { new Parameter("name", name) });
                // Sets a second action and a value on the same builder after the label, and one
                // hit is sent.
                GoogleAnalyticsV4.instance.LogEvent((new EventHitBuilder()).SetEventCategory("select_hero").SetEventAction("name").SetEventLabel(name).SetEventAction("id")
                    .SetEventValue((long)id));
            }
        }

        /// <summary>
        /// A wrapper that holds one typed value. Each constructor fills only its own value field
        /// and the matching type tag, and GetParameter reads the field that the tag names.
        /// </summary>
        public class FireBaseParameter
        {
            /// <summary>
            /// Chooses which value field GetParameter reads; the other two keep their default
            /// values.
            /// </summary>
            private FireBaseParameter.FireBaseParameterType type;

            private string parameterName;

            private string parameterStringValue;

            private long parameterLongValue;

            private double parameterDoubleValue;

            /// <summary>
            /// The three constructors are alike: each sets the name, one value field and the
            /// matching tag.
            /// </summary>
            public FireBaseParameter(string parameterName, string parameterValue)
            {
                this.parameterName = parameterName;
                parameterStringValue = parameterValue;
                type = FireBaseParameter.FireBaseParameterType.String;
            }

            public FireBaseParameter(string parameterName, long parameterValue)
            {
                this.parameterName = parameterName;
                parameterLongValue = parameterValue;
                type = FireBaseParameter.FireBaseParameterType.Long;
            }

            public FireBaseParameter(string parameterName, double parameterValue)
            {
                this.parameterName = parameterName;
                parameterDoubleValue = parameterValue;
                type = FireBaseParameter.FireBaseParameterType.Double;
            }

            /// <summary>
            /// Builds a new Firebase Parameter on each call, so one wrapper can be converted more
            /// than once.
            /// </summary>
            public Parameter GetParameter()
            {
                // Stays null only for a tag outside the three cases, and the constructors never
                // set one.
                Parameter parameter = null;
                if (type == FireBaseParameter.FireBaseParameterType.String)
                {
                    parameter = new Parameter(parameterName, parameterStringValue);
                }
                else if (type == FireBaseParameter.FireBaseParameterType.Long)
                {
                    parameter = new Parameter(parameterName, parameterLongValue);
                }
                else if (type == FireBaseParameter.FireBaseParameterType.Double)
                {
                    parameter = new Parameter(parameterName, parameterDoubleValue);
                }
                return parameter;
            }

            /// <summary>
            /// Private, so only this class can set or read the tag, which keeps the tag and the
            /// value field in step.
            /// </summary>
            private enum FireBaseParameterType
            {
                String,
                Long,
                Double
            }
        }
    }
}
