using System.Collections;
using UnityEngine;
using Xunit;

// One test for each job of shared/JOBS.md.
public class JobTests
{
    [Fact]
    public void Job20_NewUserQueuesOnlyTheFieldsGiven()
    {
        Fresh.Start();
        new GA_User().NewUser(GA_User.Gender.Female, 1990, null);
        new GA_User().NewUser(GA_User.Gender.Unknown, null, null);

        var item = Assert.Single(GA_Queue.Items);
        Assert.Equal(GA_Submit.CategoryType.GA_User, item.Type);
        Assert.Equal(2, item.Parameters.Count);
        Assert.Equal('F', item.Parameters[GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender]]);
        Assert.Equal("1990", item.Parameters[GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Birth_year]]);
    }

    [Fact]
    public void Job21_Md5OfAString()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Wrapper.Md5Sum("abc"));
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Wrapper.Md5Sum(""));
    }
}
