/*
 * Drives the game through the GameHarness helpers and checks what the platform side records. It
 * covers the Facebook, AppsFlyer and Umeng settings made at start-up, the call log kept by
 * AndroidJavaObject, and the delegates attached to MPEventManager.onMPEvent. It also checks the
 * material render queues and tint set by SFXRenderQueue, the timing of the loading and message
 * forms, and the Debuger switch. Most tests call StartGame first. Run then takes newline-separated
 * script steps such as click, wait, swipe and frames, which advance the game before the asserts
 * read its state.
 */
using System.Collections.Generic;
using System.Linq;
using EvroNex;
using Facebook.Unity;
using MeltaVo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // SDK start-up, the Android plugin events, the event system, render order, the loading and
    // message pop-ups and the log switch.
    public class PlatformTests : GameHarness
    {
        [Fact]
        public void AtStartTheSdksAreSetUp()
        {
            StartGame();
            Assert.True(FB.IsInitialized);
            // Take(2) checks only the first two recorded calls: Init must come before ActivateApp,
            // and later calls are not looked at here.
            Assert.Equal(new[] { "Init", "ActivateApp" }, FB.Calls.Take(2));
            // Single throws if start-up logs no app event or more than one, so this also proves
            // the tutorial event is logged exactly once. Its parameters are then matched as
            // name=value substrings of that recorded call.
            string tutorial = FB.Calls.Single(c => c.StartsWith("LogAppEvent"));
            Assert.Contains(AppEventName.CompletedTutorial, tutorial);
            Assert.Contains(AppEventParameterName.ContentID + "=tutorial_step_1", tutorial);
            Assert.Contains(AppEventParameterName.Description + "=First step", tutorial);
            Assert.Contains(AppEventParameterName.Success + "=1", tutorial);
            Assert.Equal(SDKContent.APPSFLYER_DEV_KEY, AppsFlyer.DevKey);
            // The customer user id is expected to be the AppsFlyer id itself, read back through
            // getAppsFlyerId.
            Assert.Equal(AppsFlyer.getAppsFlyerId(), AppsFlyer.CustomerUserId);
            Assert.Equal(Application.identifier, AppsFlyer.AppId);
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, AppsFlyer.AndroidId);
            Assert.True(AppsFlyer.IsInitialized);
            Assert.Equal("YOUR_UMENG_APPKEY", Umeng.Analytics.AppKey);
            Assert.Equal("craftManAndroid", Umeng.Analytics.ChannelId);
        }

        [Fact]
        public void ClicksAndMissionsReachTheAndroidActivity()
        {
            StartGame();
            // Enters the game, which starts mission 1, swipes right to finish it, then goes on
            // from the success form. The waits let each form change finish before the next step.
            Run("click OnClickEnterGame\nwait 0.5\nswipe right\nwait 2\nclick goBtnNext\nwait 0.5");
            // Reset records a failure of mission 2 and a fresh start of it before the help and
            // return clicks are logged.
            Run("click onClickReset\nclick onClickHelpAds\nclick onClickReturn\nclick onClickReturn");
            AppStart.Instance.m_UnityPlugin.DoBuy("skin_2", 1, 2.5);
            // The whole call list is compared in order, so an added, dropped or reordered plugin
            // call fails the test. The last event argument is the current mission, empty before
            // any mission has started.
            Assert.Equal(new[]
            {
                "DoStartMission(1)", "DoEvent(LoginForm_OnClickEnterGame, , )",
                "DoFinishMission(1)", "DoEvent(MissionComplete, 1, 3)",
                "DoStartMission(2)", "DoEvent(MissionSucForm_OnClickGo2Next, , 1)",
                "DoStartMission(2)", "DoMissionFail(2)",
                "DoStartMission(2)", "DoEvent(GameForm_onClickHelpAds, , 2)",
                "DoEvent(GameForm_onClickReturn, , 2)", "DoEvent(GameForm_onClickReturn, , 2)",
                "DoBuy(skin_2, 1, 2.5)",
            }, AndroidJavaObject.Calls);
        }

        [Fact]
        public void AnEventReachesTheShownFormsOnceOnTheNextFrame()
        {
            StartGame();
            List<MPEventArgs> received = new List<MPEventArgs>();
            // Registers a handler that collects every event delivered from here on.
            MPEventManager.Instance.AddEventHandlerOfObj(received, args => received.Add(args));
            // Top is the form currently on top; it must already be subscribed, and every form
            // among the listeners must be showing.
            Assert.Contains(Top, Listeners());
            Assert.All(Listeners().OfType<Form>(), form => Assert.True(form.IsShow()));
            // The same event is queued twice in one frame; the asserts below show it is delivered
            // once, and not before the next frame.
            MPEventManager.Instance.AddNewEvent((MPETypes)1);
            MPEventManager.Instance.AddNewEvent((MPETypes)1);
            Assert.Empty(received);
            Run("frames 1");
            Assert.Single(received);
            // A further frame delivers nothing, so the duplicate was not held back for later.
            Run("frames 1");
            Assert.Single(received);
            Form menu = Top;
            // Opening settings unsubscribes the menu form it covers and subscribes the new top
            // form.
            Run("click OnClickSetting");
            Assert.DoesNotContain(menu, Listeners());
            Assert.Contains(Top, Listeners());
        }

        /// <summary>
        /// Lists the objects whose methods are attached to onMPEvent; a static-method handler shows
        /// up as null.
        /// </summary>
        static IEnumerable<object> Listeners()
        {
            return MPEventManager.Instance.onMPEvent.GetInvocationList().Select(d => d.Target);
        }

        [Fact]
        public void EffectsFollowTheirWidgetsRenderQueueAndHideByTheirTint()
        {
            StartGame();
            // The widget's draw call supplies the base render queue that the effect follows.
            UIDrawCall drawCall = new GameObject("drawCall").AddComponent<UIDrawCall>();
            drawCall.renderQueue = 3000;
            UISprite widget = new GameObject("widget").AddComponent<UISprite>();
            widget.drawCall = drawCall;
            GameObject effect = new GameObject("effect");
            Renderer particles = Child(effect, "particles", typeof(ParticleSystem));
            Renderer mesh = Child(effect, "mesh", typeof(MeshFilter));
            particles.sharedMaterial.SetColor("_TintColor", Color.red);
            SFXRenderQueue queue = effect.AddComponent<SFXRenderQueue>();
            queue.m_target = widget;
            queue.m_type = SFXRenderQueue.RenderType.MESHES_AND_PARTICLES;
            // With m_layerNum 2 the effect's materials sit at the draw call's queue plus 2: 3000 +
            // 2 = 3002.
            queue.m_layerNum = 2;
            Run("frames 1");
            Assert.Equal(3002, particles.material.renderQueue);
            Assert.Equal(3002, mesh.material.renderQueue);
            // The new draw call queue is picked up on the next frame: 3100 + 2 = 3102.
            drawCall.renderQueue = 3100;
            Run("frames 1");
            Assert.Equal(3102, mesh.material.renderQueue);
            queue.m_order = SFXRenderQueue.RenderOrder.BACK;
            // Setting Target applies at once, without a frame; with BACK order the layer number is
            // subtracted: 3100 - 2 = 3098.
            queue.Target = widget;
            Assert.Equal(3098, particles.material.renderQueue);

            // Hiding clears _TintColor on materials that have it, and showing brings back the red
            // set earlier; the mesh material never had the property and is left without it.
            queue.Show(false);
            Assert.Equal(Color.clear, particles.material.GetColor("_TintColor"));
            queue.Show(true);
            Assert.Equal(Color.red, particles.material.GetColor("_TintColor"));
            Assert.False(mesh.material.HasProperty("_TintColor"));
        }

        /// <summary>
        /// Builds a child under parent with the given component and a Renderer holding a fresh
        /// shared material, so the test can read the material the effect changes.
        /// </summary>
        static Renderer Child(GameObject parent, string name, System.Type kind)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.AddComponent(kind);
            Renderer renderer = go.AddComponent<Renderer>();
            renderer.sharedMaterial = new Material();
            return renderer;
        }

        [Fact]
        public void LoadingCyclesItsDotsAndGoesAfterThirtySecondsAMessageFadesAndGoes()
        {
            // No video unit: the request for a video never gets an answer.
            StartGame(ads =>
            {
                ads.fbVideos_Android.Clear();
                ads.mobVideos_Android.Clear();
            });
            OpenLevel(2, true);
            // Two help requests half a second apart leave the loading form on top while the video
            // request goes unanswered.
            Run("click onClickHelpAds\nwait 0.5\nclick onClickHelpAds");
            Assert.EndsWith("LoadingForm", TopName);
            List<string> texts = new List<string>();
            // Samples the label once a second for eight seconds: four dot counts from none to
            // three, then the same four again.
            for (int i = 0; i < 8; i++)
            {
                texts.Add(Get<UILabel>("mLoading").text);
                Run("wait 1");
            }
            Assert.Equal(new[] { "loading", "loading.", "loading..", "loading..." }, texts.Take(4));
            Assert.Equal(texts.Take(4), texts.Skip(4));
            // After 8 + 22 = 30 seconds the loading form closes by itself and the game form is
            // back on top.
            Run("wait 22");
            Assert.EndsWith("GameForm", TopName);

            // The refused money help shows a message whose background alpha rises and falls. It is
            // about half at 0.25 s, near full at 0.75 s and partly faded at 1.75 s, and the
            // message is gone by 2.25 s.
            Run("click onClickHelpMoney\nwait 0.25");
            Assert.Equal(Localization.Get("strMsgMonyNoEnough2Help"), Get<UILabel>("mText").text);
            Assert.InRange(Get<UISprite>("mBG").alpha, 0.3f, 0.7f);
            Run("wait 0.5");
            Assert.InRange(Get<UISprite>("mBG").alpha, 0.9f, 1f);
            Run("wait 1");
            Assert.InRange(Get<UISprite>("mBG").alpha, 0.2f, 0.8f);
            Run("wait 0.5");
            Assert.EndsWith("GameForm", TopName);
        }

        [Fact]
        public void LogsErrorsAndWarningsAreWrittenOnlyWhileLoggingIsOn()
        {
            // With logging off, none of the three calls below may be written.
            Debuger.EnableLog = false;
            Debuger.Log("plain one");
            Debuger.LogError("error one");
            Debuger.LogWarning("warning one");
            Debuger.EnableLog = true;
            Debuger.Log("plain two");
            Debuger.LogError("error two");
            Debuger.LogWarning("warning two");
            // Logged counts written lines containing the text; errors and warnings carry an Error:
            // or Warning: prefix, while plain logs have none.
            Assert.Equal(0, Logged("plain one") + Logged("error one") + Logged("warning one"));
            Assert.Equal(1, Logged("plain two"));
            Assert.Equal(1, Logged("Error: error two"));
            Assert.Equal(1, Logged("Warning: warning two"));
        }
    }
}
