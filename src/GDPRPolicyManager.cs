/*
 * On Awake, opens the "GDPR" window through WindowManager when MibeRix.GDPR.IsRequired() is true
 * and no acceptance is saved, wiring its yes action to Accepted and its link clicks to UrlClick;
 * otherwise it calls Accepted at once. Accepted saves the flag only when consent is required, then
 * reports policy acceptance to the ad component.
 */
using System.Linq;
using System;
using UnityEngine;
using System.Collections.Generic;

public class GDPRPolicyManager : MonoBehaviour 
{
    private WindowManager windowManager;
    [Serializable]
    public class URL {
        public string id;
        public string url;
    }
    public List<URL> urls;
    private readonly string namePref = "GDPR_Accepted";

    private void Awake() 
    {
        windowManager = Toolbox.GetManager<WindowManager>();
        if(MibeRix.GDPR.IsRequired()){
            if(!SaveSystem.Get<bool>(namePref)){
                ModalWindow.Params paramsModal = new ModalWindow.Params(){ 
                    ActionYes = Accepted,
                    OnTextUrlClick = UrlClick
                };
              
                windowManager.CreateWindow("GDPR", ParamsSignal.Build(paramsModal));
            }else{
                Accepted();
            }
        }else{
            Accepted();
        }
    }

    private void Accepted(){
        if(MibeRix.GDPR.IsRequired()) {
            SaveSystem.Set<bool>(namePref, true);
        }
        
        MibeRix.Minonia.Ad.AcceptPolicy(true);
    }

    private void UrlClick(string urlId, string urlText)
    { 
        Debug.Log(urlId);
        // Link IDs are matched against the url entries ignoring case; an unknown ID opens nothing.
        var url = urls.FirstOrDefault(x=>x.id.ToLower() == urlId.ToLower());
        if(url != null) {
            Application.OpenURL(url.url);
        }
    }
} 
