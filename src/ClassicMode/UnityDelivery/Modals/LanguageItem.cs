/*
 * One selectable language entry. It reports clicks on its own Button through OnSelected and
 * switches between a plain name label and a selected-state object. It also holds the language code
 * set in the inspector.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Modals
{
    public class LanguageItem : MonoBehaviour
    {
        [SerializeField]
        private string languageCode;

        [SerializeField]
        private TextMeshProUGUI languageName;
        
        [SerializeField]
        private TextMeshProUGUI languageName2;

        [SerializeField]
        private GameObject selectedObject;

        public event Action OnSelected;

        private void Awake()
        {
            // Invokes OnSelected directly, so a handler must be attached before the first click.
            GetComponent<Button>().onClick.AddListener(()=>{
                OnSelected();
            });
        }

        public void Show()
        {
           gameObject.SetActive(true); 
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Unselect()
        {
            languageName.gameObject.SetActive(true);
            selectedObject.SetActive(false);
        }

        public void Select()
        {
            languageName.gameObject.SetActive(false);
            selectedObject.SetActive(true);
        }

        public string LanguageCode(){
            return languageCode;
        }

        /// <summary>
        /// Both labels get the same text, so the name reads the same whether or not the item is
        /// selected.
        /// </summary>
        public void SetLanguageName(string langName)
        {
            languageName.text = langName;
            languageName2.text = langName;
        }
    }
}
