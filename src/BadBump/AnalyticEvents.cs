/*
 * Wraps the game's analytics events as prebuilt AnalyticBuilder objects. OnInit creates one
 * builder per event name and registers a static "level" value, and the public methods then send
 * the matching builder, setting per-call values first where needed. OnInit must run before any
 * send method, because the builders are null until then.
 */
using MibeRix.Analytic;
using UnityEngine;

namespace BadBump
{
    public class AnalyticEvents : AbstractManager
    {
        private AnalyticBuilder firstOpen;
        private AnalyticBuilder openGame;
        
        private AnalyticBuilder startLevel;
        private AnalyticBuilder gameOver;
        private AnalyticBuilder clickRevival;
        
        public override void OnInit()
        {
            // The lambda reads CompletedLevelVariable each time it is invoked, not once at
            // registration.
            AnalyticBuilder.SetStaticInt("level",()=>BaseSingltone<CompletedLevelVariable>.Instance.Value);
            openGame = new AnalyticBuilder("open");
            // start_level takes its own "level" from CurrentLevelVariable, a different source than
            // the static one.
            startLevel = new AnalyticBuilder("start_level")
                .SetInt("level", () => BaseSingltone<CurrentLevelVariable>.Instance.Value);
            
            gameOver =  new AnalyticBuilder("game_over");
            clickRevival = new AnalyticBuilder("click_revival");
            firstOpen = new AnalyticBuilder("first_open");
        }

        public void Open()
        {
            // first_open goes out only while the saved FirstOpen flag reads false; the flag is
            // written before sending, so later calls skip the event.
            if (!SaveSystem.Get<bool>("FirstOpen"))
            {
                SaveSystem.Set<bool>("FirstOpen",true);
                firstOpen.Send();
            }
        }

        public void StartLevel()
        {
            startLevel.Send();
        }

        public void GameOver(int percents)
        {
            gameOver.SetInt("run_percent", percents).Send();
        }

        public void ClickRevival(int perents10)
        {
            clickRevival.SetInt("run_percent_10", perents10).Send();
        }

        public void CompleteTutorial()
        {
            MibeRix.Minonia.Facebook.CompletedTutorial();
        }
    }
}
