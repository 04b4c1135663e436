/*
 * Holds a car fitment tree parsed from JSON: cars hold models, models hold types, and types hold
 * data rows with diameter, hole, pcd, et and bore values. init parses once per run, either from a
 * given JSONObject or from the text stored by AssetRawManager. Each fill method accepts its level
 * as a single object or as an array. The query methods then walk the tree by index: they give the
 * names for successive selection lists and finally a Search that gathers the et values of the rows
 * matching a chosen diameter.
 */
using System;
using System.Globalization;

public static class CarData {
	public class Car{
		public string car;
		public Model[] models;	
		
		public Car(string car){
			this.car=car;
		}
	}
	public class Model{
		public string model;
		public Type[] types;
		
		public Model(string model){
			this.model=model;
		}
	}
	public class Type{
		public string type;
		public string mont;
		public Data[] datas;
		
		public Type(string type,string mont){
			this.type=type;
			this.mont=mont;
		}
	}
	public class Data{
		public int diameter;
		public int hole;
		public float pcd;
		public int et;
		public string bore;
		
		public Data(int diameter,int hole,float pcd,int et, string bore){
			this.diameter=diameter;
			this.hole=hole;
			this.pcd=pcd;
			this.et=et;
			this.bore=bore;
		}
	}
	
	/// <summary>
	/// A pcd of -1 means no row has matched yet; getSearchBy relies on it to tell the first match
	/// from later ones.
	/// </summary>
	public class Search{
		public int[] et;
		public float pcd=-1f;
		public string mont=string.Empty;
		public string bore=string.Empty;
			
	}

	/// <summary>
	/// Null until init has run; the query methods index into it directly.
	/// </summary>
	public static Car[] cars=null;	

	private static bool isLoaded = false;
	/// <summary>
	/// Only the first call parses. Later calls are ignored even when given different data, since
	/// nothing here resets isLoaded.
	/// </summary>
	public static void init(JSONObject carData){
		if(!isLoaded){
			fillProducts(carData);
			isLoaded=true;
		}			
	}
	public static void init(){
		// Reads the permanent stored copy under SyncData.carDataFile, not the temporary one.
		string data=AssetRawManager.getTextData(SyncData.carDataFile);
		JSONObject carData=new JSONObject(data);
		init(carData);
	}
	
	/// <summary>
	/// One car arrives as an object and several as an array, and both shapes become a Car array.
	/// Any other JSON type leaves cars as it was.
	/// </summary>
	private static void fillProducts(JSONObject carData){
		switch(carData["dataroot"]["car"].type){
			case JSONObject.Type.OBJECT:{
				cars=new Car[1];	
				string car=carData["dataroot"]["car"]["car"].str;
				cars[0]=new Car(car);
				fillModels(carData["dataroot"]["car"]["car_model"],cars[0]);	
				break;
			}
			case JSONObject.Type.ARRAY:{
				cars= new Car[carData["dataroot"]["car"].list.Count];
				int ind=0;
				foreach(JSONObject carInfo in carData["dataroot"]["car"].list){
					string car=carInfo["car"].str;
					cars[ind]=new Car(car);	
					fillModels(carInfo["car_model"],cars[ind]);
					ind++;			
				}
				break;
			}
		}	
	}

	private static void fillModels(JSONObject carModels,Car car){
		switch(carModels.type){
			case JSONObject.Type.OBJECT:{
				car.models=new Model[1];	
				string model=carModels["model"].str;
				car.models[0]=new Model(model);
				fillTypes(carModels["car_type"],car.models[0]);	
				break;
			}
			case JSONObject.Type.ARRAY:{
				car.models= new Model[carModels.list.Count];
				int ind=0;
				foreach(JSONObject modelInfo in carModels.list){
					string model=modelInfo["model"].str;
					car.models[ind]=new Model(model);	
					fillTypes(modelInfo["car_type"],car.models[ind]);
					ind++;			
				}
				break;
			}
		}	
	}	

	private static void fillTypes(JSONObject modelTypes,Model model){
		switch(modelTypes.type){
			case JSONObject.Type.OBJECT:{
				model.types=new Type[1];	
				string type=modelTypes["type"].str;
				// mont is "POS" only when the entry holds "REAR"; a missing or different value
				// gives "ANT".
				string mont=modelTypes["mont"]!=null && modelTypes["mont"].str=="REAR" ? "POS" : "ANT";
				model.types[0]=new Type(type,mont);
				fillData(modelTypes["car_data"],model.types[0]);	
				break;
			}
			case JSONObject.Type.ARRAY:{
				model.types= new Type[modelTypes.list.Count];
				int ind=0;
				foreach(JSONObject typeInfo in modelTypes.list){
					string type=typeInfo["type"].str;
					string mont=typeInfo["mont"]!=null && typeInfo["mont"].str=="REAR" ? "POS" : "ANT";
					model.types[ind]=new Type(type,mont);	
					fillData(typeInfo["car_data"],model.types[ind]);
					ind++;			
				}
				break;
			}
		}	
	}	
	
	private static void fillData(JSONObject typeDatas,Type type){
		switch(typeDatas.type){
			case JSONObject.Type.OBJECT:{
				type.datas=new Data[1];	
				// Numbers arrive as strings. pcd is parsed with the invariant culture, so a dot
				// decimal reads the same whatever the device locale, and int.Parse throws on
				// non-numeric text. bore gets a ";" appended, so "66.1" is stored as "66.1;".
				type.datas[0]=new Data(int.Parse(typeDatas["diameter"].str),int.Parse(typeDatas["hole"].str),float.Parse(typeDatas["pcd"].str,CultureInfo.InvariantCulture),int.Parse(typeDatas["et"].str),typeDatas["bore"].str+";");										
				break;
			}
			case JSONObject.Type.ARRAY:{
				type.datas= new Data[typeDatas.list.Count];
				int ind=0;
				foreach(JSONObject dataInfo in typeDatas.list){
					type.datas[ind]=new Data(int.Parse(dataInfo["diameter"].str),int.Parse(dataInfo["hole"].str),float.Parse(dataInfo["pcd"].str,CultureInfo.InvariantCulture),int.Parse(dataInfo["et"].str),dataInfo["bore"].str+";");
					ind++;			
				}
				break;
			}
		}
	}	

	public static string[] getCars(){
		string[] res=new string[cars.Length];
		int ind=0;
		
		foreach (Car car in cars) {
			res[ind]=car.car;
			ind++;
		}	
		return res;
	}
	
	public static string[] getModelsByCar(int idCar){
		Car car=cars[idCar];
		string[] res=new string[car.models.Length];
		int ind=0;
		
		foreach (Model model in car.models) {
			res[ind]=model.model;
			ind++;
		}	
		return res;
	}
	
	public static string[] getTypesByModelByCar(int idCar,int idModel){
		Model model=cars[idCar].models[idModel];
		string[] res=new string[model.types.Length];
		int ind=0;
		
		foreach (Type type in model.types) {
			res[ind]=type.type;
			ind++;
		}	
		return res;
	}	
	
	/// <summary>
	/// Keeps the first occurrence of each diameter by scanning the distinct values found so far,
	/// then trims the list and sorts it. The sort compares strings, so "17" comes before "9".
	/// </summary>
	public static string[] getDiametersByTypeByModelByCar(int idCar,int idModel,int idType){
		Type type=cars[idCar].models[idModel].types[idType];
		string[] diameters=new string[type.datas.Length];
		int diametersSize=0;
		
		foreach (Data data in type.datas) {
			bool exists=false;
			for(int i=0; i<diametersSize; i++){
				if(diameters[i]==data.diameter.ToString()){ 
					exists=true;
				}
			}
			if(!exists){
				diameters[diametersSize]=data.diameter.ToString();
				diametersSize++;
			}
		}	
		string[] res=new string[diametersSize];
		for(int i=0; i<diametersSize; i++){
			res[i]=diameters[i];		
		}
		Array.Sort(res);
		return res;
	}	
	
	/// <summary>
	/// idDiameter is compared with the diameter value itself, not with a position in the
	/// getDiametersByTypeByModelByCar list. The first match sets pcd, mont, bore and et; later
	/// matches only append their et. For example, rows (17, et 35) and (17, et 40) give et [35, 40]
	/// with the first row's pcd and bore. With no match, et stays null and pcd stays -1.
	/// </summary>
	public static Search getSearchBy(int idCar,int idModel,int idType,int idDiameter){
		Type type=cars[idCar].models[idModel].types[idType];
		Search searchResult=new Search();
		
		foreach (Data data in type.datas) {
			if(data.diameter == idDiameter ){
				if(searchResult.pcd==-1){
					searchResult.et=new int[1];	
					searchResult.et[0]=data.et;
					searchResult.pcd=data.pcd;						
					searchResult.mont=type.mont;	
					searchResult.bore=data.bore;
				}else{
					Array.Resize<int>(ref searchResult.et,searchResult.et.Length+1);	
					searchResult.et[searchResult.et.Length-1]=data.et;
				}
			}
		}	
		return searchResult;
	}

}
