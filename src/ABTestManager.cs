/*
 * Keeps a list of named A/B test variants, each with a share of users and a callback, and assigns
 * one variant per player. Variants are added with CreateABTest. GenerateOrApplyABTest then either
 * restores the variant name stored in PlayerPrefs or draws a weighted random one, saves it and
 * runs its callback. The single shared instance holds the list and the current variant, and Reset
 * replaces it, dropping every registered variant. The event tracking chance and the simulation use
 * the smallest share to balance logged events across variants.
 */
using System.Collections.Generic;
using UnityEngine;

public class ABTestManager {

    private const string CURRENT_AB_TEST_KEY = "CurrentABTest";

    private static ABTestManager _instance;
    private ABTest _currentAbTest;
    private List<ABTest> _testList;

    private ABTestManager () {
        _testList = new List<ABTest>();
    }

    public static ABTestManager Instance{
        get {
            if (_instance == null) {
                _instance = new ABTestManager();
            }
            return _instance;
        }
        private set {
            _instance = value;
        }
    }

    public static void Reset() {
        _instance = new ABTestManager();
    }

    public List<ABTest> GetAllABTests () {
        return _testList;
    }

    /// <summary>
    /// Returns true only when a variant was newly drawn and saved. A stored name that matches no
    /// registered variant gives null, so a new variant is drawn and overwrites the key. The chosen
    /// callback runs on every call, not only the first.
    /// </summary>
    public bool GenerateOrApplyABTest () {
        bool abTestSet = false;

        if (HasABTest()) {
            // Check if the AB Test has already been set.
            if (PlayerPrefs.HasKey(CURRENT_AB_TEST_KEY)) {
                _currentAbTest = GetABTest(PlayerPrefs.GetString(CURRENT_AB_TEST_KEY));
            }
            if (_currentAbTest == null) {
                _currentAbTest = GetRandomABTest();
                PlayerPrefs.SetString(CURRENT_AB_TEST_KEY, _currentAbTest.Name);
                abTestSet = true;
            }
            ApplyABTest(_currentAbTest);
        }
        return abTestSet;
    }

    public void ForceABTest (string abTestName) {
        _currentAbTest = GetABTest(abTestName);
        PlayerPrefs.SetString(CURRENT_AB_TEST_KEY, _currentAbTest.Name);
    }

	/// <summary>
	/// Scales tracking so every variant yields about as many tracked events as the smallest one.
	/// With shares 0.5 and 0.1 the minimum is 0.1, so the 0.5 group is tracked with chance 0.2 and
	/// the 0.1 group with chance 1.
	/// </summary>
	public float GetEventTrackingChance (float abTestPercent) {
		// To make things even, the user will produce at least 20 events.
		if (abTestPercent <= 0) {
			return 0.05f;
		}

		return GetMinimalPercent() / abTestPercent;
	}

    public float GetCurrentABTestPercent () {
        if (_currentAbTest != null) {
            return _currentAbTest.Percent;
        }
        return 0;
    }

    public string GetCurrentABTestName () {
        return _currentAbTest.Name;
    }

    public void CreateABTest (string name, float percent, System.Action callback) {
        _testList.Add(new ABTest(name, percent, callback));
    }

    /// <summary>
    /// Starts from 1, so an empty list gives 1, and shares above 1 never raise the result.
    /// </summary>
    public float GetMinimalPercent () {
        float minimalPercent = 1;

        foreach (ABTest test in _testList) {
            if (minimalPercent > test.Percent) {
                minimalPercent = test.Percent;
            }
        }

        return minimalPercent;
    }

    public bool HasABTest () {
        return _testList.Count > 0;
    }

    bool HasABTest (string name) {
        foreach (ABTest test in _testList) {
            if (test.Name == name) {
                return true;
            }
        }
        return false;
    }

    ABTest GetABTest (string name) {
        foreach (ABTest test in _testList) {
            if (test.Name == name) {
                return test;
            }
        }
        return null;
    }

    /// <summary>
    /// Lays the shares end to end as cumulative ranges and picks the one holding a uniform draw in
    /// [0,1]. With shares 0.5, 0.3 and 0.2, a draw of 0.65 misses [0,0.5] and lands in [0.5,0.8],
    /// so the second variant is picked. If the shares sum to less than the draw, the first variant
    /// is returned.
    /// </summary>
    ABTest GetRandomABTest () {
        float minPercent;
        float maxPercent = 0;
        float randomPercent = Random.Range(0f, 1f);

        foreach (ABTest test in _testList) {
            minPercent = maxPercent;
            maxPercent = minPercent + test.Percent;

            if (randomPercent >= minPercent && randomPercent <= maxPercent) {
                return test;
            }
        }
        return _testList[0];
    }

    public void ApplyABTest (ABTest abtest) {
        Debug.Log("Current AB test: " + abtest.Name);
        abtest.Callback.Invoke();
    }

    /// <summary>
    /// For each variant drawn at least once, logs its user count and tracked event count, both as
    /// percentages of userCount. A count of zero draws nothing and logs nothing.
    /// </summary>
    public void SimulateABTest (int userCount) {
        // The simulation will compute a certain number of users (userCount parameter).
        // It will then display the percentage of these users for each ABtest.
        Dictionary<string, int> result = new Dictionary<string, int>();

        for (int i = 0; i < userCount; i++) {
            ABTest abTest = GetRandomABTest();
            if (!result.ContainsKey(abTest.Name)) {
                result.Add(abTest.Name, 1);
            } else {
                result[abTest.Name] += 1;
            }
        }

        foreach (KeyValuePair<string, int> test in result) {
            int totalEvents = 0;
            for (int i = 0; i < test.Value; i++) {
                if (Random.value <= GetEventTrackingChance(GetABTest(test.Key).Percent)) {
                    totalEvents += 1;
                }
            }
            Debug.Log(test.Key + ": " + test.Value + " (" + (test.Value * 100f / userCount) + " %)" 
                                + " - events: " + totalEvents + " (" + (totalEvents * 100f / userCount) + " %)");
        }

    }

    public class ABTest {
        public string Name;
        public System.Action Callback;
        public float Percent;

        public ABTest (string name, float percent, System.Action callback) {
            Name = name;
            Percent = percent;
            Callback = callback;
        }
    }

}
