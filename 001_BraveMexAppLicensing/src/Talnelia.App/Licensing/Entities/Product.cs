namespace Talnelia.App.Licensing.Entities
{
	using System.Collections.Generic;
	
	[System.CodeDom.Compiler.GeneratedCode("EF.Reverse.POCO.Generator", "2.19.1.0")]
	public class Product
	{
	    private int _productId;
	    public int ProductId
	    {
	        get { return _productId; }
	        set { _productId = value; }
	    }

	    private string _name;
	    public string Name
	    {
	        get { return _name; }
	        set { _name = value; }
	    }

	    private int? _majorVersion;
	    public int? MajorVersion
	    {
	        get { return _majorVersion; }
	        set { _majorVersion = value; }
	    }

	    private int? _minorVersion;
	    public int? MinorVersion
	    {
	        get { return _minorVersion; }
	        set { _minorVersion = value; }
	    }

	    private string _publicKey;
	    public string PublicKey
	    {
	        get { return _publicKey; }
	        set { _publicKey = value; }
	    }

	    private string _privateKey;
	    public string PrivateKey
	    {
	        get { return _privateKey; }
	        set { _privateKey = value; }
	    }

	    private ICollection<License> _licenses;
	    public virtual ICollection<License> Licenses
	    {
	        get { return _licenses; }
	        set { _licenses = value; }
	    }

	    public Product()
	    {
	        Licenses = new System.Collections.Generic.List<License>();
	    }
	}

}
