/*
 * Wraps an ObjectSequence and re-raises clicks on the currently shown animal as an OnClick event
 * that carries this wrapper. The wrapper's current child holds a nested sequence of animals. Each
 * time that nested sequence changes, the handler records it, hooks a MouseEventSystem on the shown
 * animal's own current child and stores that child's name. The shown animal's state index 0 counts
 * as clickable, and DoColor moves it to 1.
 */
using UnityEngine;
using UnityEngine.Events;
using EduUtils.Events;
using EduUtils.Visual;

public class ClickableAnimal :ObjectSequence
{

    public event UnityAction<ClickableAnimal> OnClick;
    public ObjectSequence animalChild;
    public string _name;
    private ObjectSequence selectedAnimal;

    public enum AnimalType
    {
        BIG,
        SMALL
    }

    public AnimalType animalType;
    public bool _clickable
    {
        get
        {
            // This is false until the first CurrentChildChanged sets selectedAnimal, and false
            // again once DoColor has run.
            return selectedAnimal && selectedAnimal.CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex == 0;
        }
    }

    public void Awake()
    {
        // The setup runs only in play mode, so it is skipped when the editor wakes the component.
        if(Application.isPlaying)
        {
            animalChild = CurrentChild.GetComponent<ObjectSequence>();
            animalChild.CurrentChildChanged += AnimalChild_CurrentChildChanged;
            // The enum follows the child index: child 0 maps to BIG and child 1 to SMALL.
            animalType = (AnimalType)CurrentChildIndex;
        }

    }

    public void DoColor()
    {
        // This needs selectedAnimal, which is set only by a prior CurrentChildChanged from
        // animalChild.
        selectedAnimal.CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(1);
    }

    void AnimalChild_CurrentChildChanged(ObjectSequence target, uint index)
	{
        selectedAnimal = target;
        // Removed before it is added, so an animal shown twice still raises OnClick once a click.
        target.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetOrAddComponent<MouseEventSystem>().MouseEvent -= OnAnimalClick;
        target.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnAnimalClick;
        // _name takes the name of the nested sequence's current child, which is the animal now
        // shown.
        _name = target.CurrentChild.name;
	}

    void OnAnimalClick(GameObject target, EduUtils.Events.MouseEventType type)
	{
        if(type == MouseEventType.CLICK)
		{
            if(OnClick != null)
			{
                OnClick(this);
			}
		}
	}
}
