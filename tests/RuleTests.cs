using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests
{
    [Fact]
    public void Data_WhatOneDataSetsANewDataReadsBack()
    {
        Fresh.Start();
        var data = new Data();
        data.BestScore = 120;
        data.UpdateCoins(7);
        data.SelectedCar = 2;
        data.SetCarBought(2, true);
        data.RateMeEnabled = false;

        EngineHost.Reset();
        var read = new Data();
        Assert.Equal(120, read.BestScore);
        Assert.Equal(7, read.TotalCoins);
        Assert.Equal(2, read.SelectedCar);
        Assert.True(read.IsCarBought(2));
        Assert.False(read.IsCarBought(1));
        Assert.False(read.RateMeEnabled);
    }
}
