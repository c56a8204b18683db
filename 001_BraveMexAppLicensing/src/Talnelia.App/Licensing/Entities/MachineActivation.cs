namespace Talnelia.App.Licensing.Entities
{
	using System;
	using System.Collections.Generic;
	
	[System.CodeDom.Compiler.GeneratedCode("EF.Reverse.POCO.Generator", "2.19.1.0")]
	public class MachineActivation
	{
	    private int _activationId;
	    public int ActivationId
	    {
	        get { return _activationId; }
	        set { _activationId = value; }
	    }

	    private int _licenceId;
	    public int LicenceId
	    {
	        get { return _licenceId; }
	        set { _licenceId = value; }
	    }

	    private int _productId;
	    public int ProductId
	    {
	        get { return _productId; }
	        set { _productId = value; }
	    }

	    private string _machineData;
	    public string MachineData
	    {
	        get { return _machineData; }
	        set { _machineData = value; }
	    }

	    private string _machineOsVersion;
	    public string MachineOsVersion
	    {
	        get { return _machineOsVersion; }
	        set { _machineOsVersion = value; }
	    }

	    private DateTime? _activatedOn;
	    public DateTime? ActivatedOn
	    {
	        get { return _activatedOn; }
	        set { _activatedOn = value; }
	    }

	    private DateTime? _lastUpdatedOn;
	    public DateTime? LastUpdatedOn
	    {
	        get { return _lastUpdatedOn; }
	        set { _lastUpdatedOn = value; }
	    }

	    private DateTime? _expiryDate;
	    public DateTime? ExpiryDate
	    {
	        get { return _expiryDate; }
	        set { _expiryDate = value; }
	    }

	    private ICollection<UserRegistration> _userRegistrations;
	    public virtual ICollection<UserRegistration> UserRegistrations
	    {
	        get { return _userRegistrations; }
	        set { _userRegistrations = value; }
	    }

	    private License _license;
	    public virtual License License
	    {
	        get { return _license; }
	        set { _license = value; }
	    }

	    public MachineActivation()
	    {
	        UserRegistrations = new System.Collections.Generic.List<UserRegistration>();
	    }
	}

}
