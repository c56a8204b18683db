namespace Talnelia.App.Licensing.Entities
{
	using System;
	
	[System.CodeDom.Compiler.GeneratedCode("EF.Reverse.POCO.Generator", "2.19.1.0")]
	public class UserRegistration
	{
	    private int _registrationId;
	    public int RegistrationId
	    {
	        get { return _registrationId; }
	        set { _registrationId = value; }
	    }

	    private int _activationId;
	    public int ActivationId
	    {
	        get { return _activationId; }
	        set { _activationId = value; }
	    }

	    private int _licenseId;
	    public int LicenseId
	    {
	        get { return _licenseId; }
	        set { _licenseId = value; }
	    }

	    private int _productId;
	    public int ProductId
	    {
	        get { return _productId; }
	        set { _productId = value; }
	    }

	    private string _firstName;
	    public string FirstName
	    {
	        get { return _firstName; }
	        set { _firstName = value; }
	    }

	    private string _lastName;
	    public string LastName
	    {
	        get { return _lastName; }
	        set { _lastName = value; }
	    }

	    private string _title;
	    public string Title
	    {
	        get { return _title; }
	        set { _title = value; }
	    }

	    private string _email;
	    public string Email
	    {
	        get { return _email; }
	        set { _email = value; }
	    }

	    private string _machineUserName;
	    public string MachineUserName
	    {
	        get { return _machineUserName; }
	        set { _machineUserName = value; }
	    }

	    private DateTime? _createdOn;
	    public DateTime? CreatedOn
	    {
	        get { return _createdOn; }
	        set { _createdOn = value; }
	    }

	    public DateTime? IntervalBase { get; set; }

	    public int? SyncCount { get; set; }

	    private MachineActivation _machineActivation;
	    public virtual MachineActivation MachineActivation
	    {
	        get { return _machineActivation; }
	        set { _machineActivation = value; }
	    }
	}

}
