using System;

using DG.Tweening;

using UniRx;
using UniRx.Triggers;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(PanelAnimationController))]
public class CommonMessagePanelScript : MonoBehaviour {

	[SerializeField]
	private Text MessageText;
	[SerializeField]
	private Button ComfirmButton;

	private PanelAnimationController ac;
	private Action closeAction;

	void Awake() {
		ac = GetComponent<PanelAnimationController>();
		gameObject.SetActive(false);

		// Each enable takes the first click only, so clicks made while the panel closes are not
		// kept for the next message.
		gameObject.OnEnableAsObservable().SelectMany(ComfirmButton.OnClickAsObservable().Take(1))
			.Subscribe(_ => {
				ac.OnClose.OnNext(
					() => {
						this.gameObject.SetActive(false);
						closeAction?.Invoke();
					}
				);
			})
			.AddTo(this);

		// A new message while open replaces the text and the action that runs on close.
		MessageBroker.Default.Receive<ShowNoticeMessage>().Subscribe(msg => {
			this.MessageText.text = msg.Message;
			this.closeAction = msg.ComfirmAction;
			this.gameObject.SetActive(true);
		}).AddTo(this);
	}
}

public class ShowNoticeMessage {
	public string Message;
	public Action ComfirmAction;
}
