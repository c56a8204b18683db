namespace Talnelia.App.Licensing.Entities
{
	using System;
	using System.Collections.Generic;
	
	[System.CodeDom.Compiler.GeneratedCode("EF.Reverse.POCO.Generator", "2.19.1.0")]
	public class License
	{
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

	    private string _licenseKey;
	    public string LicenseKey
	    {
	        get { return _licenseKey; }
	        set { _licenseKey = value; }
	    }

	    private int? _activationsAllowed;
	    public int? ActivationsAllowed
	    {
	        get { return _activationsAllowed; }
	        set { _activationsAllowed = value; }
	    }

	    private int? _activationsRemaining;
	    public int? ActivationsRemaining
	    {
	        get { return _activationsRemaining; }
	        set { _activationsRemaining = value; }
	    }

	    private DateTime? _expiryDate;
	    public DateTime? ExpiryDate
	    {
	        get { return _expiryDate; }
	        set { _expiryDate = value; }
	    }

	    private DateTime? _createdOn;
	    public DateTime? CreatedOn
	    {
	        get { return _createdOn; }
	        set { _createdOn = value; }
	    }

	    private DateTime? _updatedOn;
	    public DateTime? UpdatedOn
	    {
	        get { return _updatedOn; }
	        set { _updatedOn = value; }
	    }

	    private DateTime? _latestActivation;
	    public DateTime? LatestActivation
	    {
	        get { return _latestActivation; }
	        set { _latestActivation = value; }
	    }

	    private string _customData;
	    public string CustomData
	    {
	        get { return _customData; }
	        set { _customData = value; }
	    }

	    public int? SyncInterval { get; set; }

	    private ICollection<MachineActivation> _machineActivations;
	    public virtual ICollection<MachineActivation> MachineActivations
	    {
	        get { return _machineActivations; }
	        set { _machineActivations = value; }
	    }

	    private Product _product;
	    public virtual Product Product
	    {
	        get { return _product; }
	        set { _product = value; }
	    }

	    public License()
	    {
	        MachineActivations = new System.Collections.Generic.List<MachineActivation>();
	    }
	}

}
