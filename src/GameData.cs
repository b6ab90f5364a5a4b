using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Loads CSV tables from Resources and answers space-separated queries; every keyword and operand
/// must be its own token.
/// </summary>
public class GameData : SingletonMonoBehaviour<GameData>
{

	public enum ENUM_OPERATORS
	{
		eEqual,
		eNotEqual,
		eLess,
		eGreater,
		eLessThan,
		eGreaterThan,
	};
	
	public enum ENUM_QUERY_KEYWORDS
	{
		eSelect,
		eFrom,
		eWhere,
		eOrderBy,
		eLimit,
	};
	
	private Dictionary<string, ENUM_OPERATORS> hashOperators = new Dictionary<string, ENUM_OPERATORS>();
	private Dictionary<string, ENUM_QUERY_KEYWORDS> hashQueryKeywords = new Dictionary<string, ENUM_QUERY_KEYWORDS>();

	public System.Collections.Hashtable hashItemListData { get; private set; }
	
	protected override void Awake()
	{
		base.Awake();

		// Hashtable 인터페이스에 대한 자세한 설명 : https://msdn.microsoft.com/ko-kr/library/system.collections.hashtable.entries(v=vs.110).aspx
		// Hashtable 오브젝트에 대한 자세한 설명 : https://msdn.microsoft.com/ko-kr/library/system.collections.hashtable_members(v=vs.110).aspx#note15

		// 게임 데이터(CSV 파일) 테이블을 관리할 Feild 생성
		if (hashItemListData == null)
		{
			hashItemListData = new Hashtable();
		}

		// 연산자 키워드들을 등록
		hashOperators.Add("=", ENUM_OPERATORS.eEqual);
		hashOperators.Add("!=", ENUM_OPERATORS.eNotEqual);
		hashOperators.Add("<", ENUM_OPERATORS.eLess);
		hashOperators.Add(">", ENUM_OPERATORS.eGreater);
		hashOperators.Add("<=", ENUM_OPERATORS.eLessThan);
		hashOperators.Add(">=", ENUM_OPERATORS.eGreaterThan);

		hashQueryKeywords.Add("select", ENUM_QUERY_KEYWORDS.eSelect);
		hashQueryKeywords.Add("from", ENUM_QUERY_KEYWORDS.eFrom);
		hashQueryKeywords.Add("where", ENUM_QUERY_KEYWORDS.eWhere);
		hashQueryKeywords.Add("orderby", ENUM_QUERY_KEYWORDS.eOrderBy);
		hashQueryKeywords.Add("limit", ENUM_QUERY_KEYWORDS.eLimit);
	}


	// 게임 데이터 초기화 작업
	public void InitGamedata()
	{
		Read_GameData("system");
		Read_GameData("message");
		Read_GameData("age");
		Read_GameData("level");
	}


	// 해당 테이블의 이름에 맞는 CSV 파일을 스플릿 후, Hashtable에 가공하여 집어넣는 작업
	private void Read_GameData(string strTableName)
	{
		// CSV 원본 문자열을 뽑아올 리스트
		List<List<string>> listItemData = Read_TextAsset("GameDataText/" + strTableName);
		
		// 이상 시 return
		if (listItemData.Count < 1)
		{
			return;
		}
		
		// CSV 파일에서 뽑아낸 열의 리스트(Enum 순서대로 들어가있는)
		List<string> listItemDataEnums = listItemData[0];

		// CSV 파일을 객체 단위로 스플릿 한 리스트. Hashtable을 외부 관리함으로써 이 작업을 설정만 하면 CSV 파일의 열의 구성을 바꿔도 소스는 바뀌지 않게 관리할 수 있다
		List<Hashtable> listTable = new List<Hashtable>();
		
		// bEnumAll is never set to true here, so rows are always keyed by header column names.
		bool bEnumAll = false;

		int nValueCounter = 0;
		try
		{
			// Row 0 is the header, so data starts at 1; a row shorter than the header gets empty
			// values for its missing cells.
			for (int i = 1; i < listItemData.Count; i++)
			{
				Hashtable tableParsing = new Hashtable();
				List<string> listValue = listItemData[i];
				
				if (bEnumAll)
				{
					for (int j = 0; j < listItemDataEnums.Count; j++)
					{
						tableParsing.Add(nValueCounter++, listValue[j]);
					}
				}
				else
				{
					for (int j = 0; j < listItemDataEnums.Count; j++)
					{
						nValueCounter = j;
						tableParsing.Add(listItemDataEnums[j], j < listValue.Count ? listValue[j] : string.Empty);
					}
				}
				
				listTable.Add(tableParsing);
				
				listValue.Clear();
				listValue = null;
			}
		}
		catch
		{
		}

		listItemData.Clear();
		listItemData = null;
		listItemDataEnums = null;

		// 테이블 이름에 맞는 Feild가 hashItemListData에 없는 경우, 추가해 줌
		if (!hashItemListData.ContainsKey(strTableName))
		{
			hashItemListData.Add(strTableName, listTable);
		}
		// 만약 이미 테이블이 있는데 업데이트 된 테이블을 추가하려할 때, 게임 데이터(테이블) 값 만 수정해줌
		else
		{
			hashItemListData[strTableName] = listTable;
		}		
	}
	


	// 파일 스플릿 작업
	private List<List<string>> Read_TextAsset(string strResName)
	{
		TextAsset textArray = Resources.Load(strResName, typeof(TextAsset)) as TextAsset;
	
		if(textArray == null)
		{
			return new List<List<string>>();
		}
	
		string txt = textArray.ToString();						// 리소스로부터 읽은 CSV 원본 문자열 가능....
		List<List<string>> listTable = new List<List<string>>();
		// Lines are split on carriage return and on newline, so CRLF, lone CR and LF endings all
		// work; the empty entries between CR and LF are skipped below.
		string[] lineRow = txt.Split('\r', '\n');						// 라인 구분자로 스플릿
		
		for (int i=0; i < lineRow.Length; i++)
		{
			string strLine = lineRow[i].Replace("\n", string.Empty).Trim();
			if (string.IsNullOrEmpty(strLine)) continue;
			
			string[] strColumn = strLine.Split(',');			// 열 구분자로 스플릿
			if (strColumn.Length < 1) continue;
			
			List<string> lineList = new List<string>();
			for (int j = 0; j < strColumn.Length; j++)
			{
				string strItem = strColumn[j].Replace("\n", string.Empty).Trim();
			        // Fields cannot hold a raw comma, so '@' in the file stands for a comma in the
			        // value, and a literal '@' cannot be stored.
			        strItem = strItem.Replace("@", ",");
				lineList.Add(strItem);
			}
			
			if (lineList.Count < 1) continue;
			
			listTable.Add(lineList);
		}
		
		return listTable;
	}
	


	/// <summary>
	/// 게임 데이터 쿼리 구문 파싱 프로시져
	/// </summary>
	/// <returns>테이블 리스트</returns>
	public List<Hashtable> GetGameData(string strQury)
	{
		// CSV 파일에서 읽어온 리스트로 가공한 Hashtable을 받음
		List<Hashtable> result = new List<Hashtable>();
		if (hashItemListData == null) 
			return result;

		// 구문 자르기
		string[] strQueryKeyword = strQury.Split(' ');

		// 쿼리문으로, 각각의 속성 필터링에 필요한 각 파라미터 초기화
		string selectTable = string.Empty;				// 게임에 사용될 테이블격 CSV 파일이름
		string strSelectCmd = string.Empty;				// 필드명을 받아옴
		string whereClause = string.Empty;				// 칼럼, 값, 제약조건(!+,-,=,+,- 같은 기호) 값 형태로 들어옴. Int,String일 경우 따옴표('') 필수
		string strOrderByClause = string.Empty;			// Column(Int,String), 정렬방식 형식으로 들어옴
		string strLimitClause = string.Empty;			// 'From,Count' 형식으로 들어옴

		bool bSelect = false;							// 인터페이스에 필요한 데이터로 가공할 필드 네임 이녀석...
		bool bFrom = false;								// 어떤 테이블을 검색할 지 체크하는 플래그
		bool bWhere = false;
		bool bOrderBy = false;
		bool bLimit = false;
		
		// A word that is not a keyword makes the lookup throw; the empty catch turns that into
		// "treat as operand" for the most recent clause flag.
		for (int i = 0; i < strQueryKeyword.Length; i++)
		{
			try
			{
				switch (hashQueryKeywords[strQueryKeyword[i].ToLower()])
				{
					case ENUM_QUERY_KEYWORDS.eSelect:						// 'select' 키워드
						{
							bSelect = true;										// Select 해오기 플래그 온
							continue;
						}
					case ENUM_QUERY_KEYWORDS.eFrom:							// 'from' 키워드
						{
							bFrom = true;										// 어떤 테이블에서 검색할거냐...
							continue;
						}
					case ENUM_QUERY_KEYWORDS.eWhere:						// 'where' 키워드
						{
							bWhere = true;										// 주어진 조건의 Column의 가공작업..
							continue;
						}
					case ENUM_QUERY_KEYWORDS.eOrderBy:						// 'orderby' 키워드
						{
							bOrderBy = true;									// 주어진 필드를 정렬 하기
							continue;
						}
					case ENUM_QUERY_KEYWORDS.eLimit:						// 'limit' 키워드
						{
							bLimit = true;										// 검색 범위 한정
							continue;
						}
				}
			}
			catch(System.Exception)
			{
			}
			
			// 키워드가 아닌 변수일 경우
			if (bLimit)
			{
				// Limit tokens are joined with no separator, so "limit 0, 5" and "limit 0,5" both
				// give "0,5".
				strLimitClause = string.Format("{0}{1}", strLimitClause, strQueryKeyword[i]);
			}
			else if (bOrderBy)
			{
				strOrderByClause = string.Format("{0}{1}/", strOrderByClause, strQueryKeyword[i]);
			}
			else if (bWhere)
			{
				// Each where token ends with '/', so "where lv >= 3 AND id != 7" becomes
				// "lv/>=/3/AND/id/!=/7/", and a trailing empty entry follows the split.
				whereClause = string.Format("{0}{1}/", whereClause, strQueryKeyword[i]);
			}
			else if (bFrom)
			{
				selectTable = strQueryKeyword[i];
			}
			else if (bSelect)
			{
				strSelectCmd = string.Format("{0}{1}", strSelectCmd, strQueryKeyword[i]);
			}
		}
		
		// An unknown table name yields null here, and reading its Count throws further down.
		List<Hashtable> listTables = hashItemListData[selectTable] as List<Hashtable>;
		List<Hashtable> listRes = new List<Hashtable>();
		
		// • where 절이 없을 경우
		if (string.IsNullOrEmpty(whereClause))
		{
			// With no where clause, listRes is the stored table list itself, so the limit step
			// must build a new list rather than edit it in place.
			listRes = listTables;
		}
		else
		{	
			string[] strWhere = whereClause.Split('/');

			for (int i = 0; i < strWhere.Length; i++)
			{
				strWhere[i] = strWhere[i].Replace("'", string.Empty).Trim();
			}


			// Operators sit at every fourth index: column at i-1, value at i+1, and the joiner
			// "AND" at i-2 for every condition after the first.
			for (int i = 1; i < strWhere.Length; i += 4)
			{
				// • 이전 검색문이 AND일 경우
				if ((i - 2 > 0) && strWhere[i - 2].Equals("AND"))
				{
					List<Hashtable> listTemp = new List<Hashtable>();
					switch (hashOperators[strWhere[i]])
					{
						// '=' 연산자의 경우 : 왼쪽 오른쪽의 값이 동일 할 경우
						case ENUM_OPERATORS.eEqual:
							foreach (Hashtable row in listRes)
							{
								// Comparison is ordinal on strings after quotes are removed, so
								// '3' and 3 match the same cell.
								if (row[strWhere[i - 1]] as string == strWhere[i + 1])
								{
									listTemp.Add(row);
								}
							}
							break;

						case ENUM_OPERATORS.eNotEqual:
							foreach (Hashtable row in listRes)
							{
								if ((row[strWhere[i - 1]] as string) != strWhere[i + 1])
								{
									listTemp.Add(row);
								}
							}
							break;

						case ENUM_OPERATORS.eLess:
							foreach (Hashtable row in listRes)
							{
								// Numeric operators parse both sides as float and throw on an
								// empty or non-numeric cell.
								if (float.Parse(row[strWhere[i - 1]] as string) < float.Parse(strWhere[i + 1]))
								{
									listTemp.Add(row);
								}
							}
							break;

						case ENUM_OPERATORS.eGreater:
							foreach (Hashtable row in listRes)
							{
								if (float.Parse(row[strWhere[i - 1]] as string) > float.Parse(strWhere[i + 1]))
								{
									listTemp.Add(row);
								}
							}
							break;

						case ENUM_OPERATORS.eLessThan:
							foreach (Hashtable row in listRes)
							{
								if (float.Parse(row[strWhere[i - 1]] as string) <= float.Parse(strWhere[i + 1]))
								{
									listTemp.Add(row);
								}
							}    
							break;

						case ENUM_OPERATORS.eGreaterThan:
							foreach (Hashtable row in listRes)
							{
								if (float.Parse(row[strWhere[i - 1]] as string) >= float.Parse(strWhere[i + 1]))
								{
									listTemp.Add(row);
								}
							}
							break;
					}

					listRes = listTemp;
				}
				else
				{
					switch (hashOperators[strWhere[i]])
					{
						case ENUM_OPERATORS.eEqual:
							foreach (Hashtable row in listTables)
							{
								if (row[strWhere[i - 1]] as string == strWhere[i + 1])
								{
									listRes.Add(row);
								}
							}
							break;
							
						case ENUM_OPERATORS.eNotEqual:
							foreach (Hashtable row in listTables)
							{
								if ((row[strWhere[i - 1]] as string) != strWhere[i + 1])
								{
									listRes.Add(row);
								}
							}
							break;
							
						case ENUM_OPERATORS.eLess:
							foreach (Hashtable row in listTables)
							{
								if (float.Parse(row[strWhere[i - 1]] as string) < float.Parse(strWhere[i + 1]))
								{
									listRes.Add(row);
								}
							}
							break;
							
						case ENUM_OPERATORS.eGreater:
							foreach (Hashtable row in listTables)
							{
								if (float.Parse(row[strWhere[i - 1]] as string) > float.Parse(strWhere[i + 1]))
								{
									listRes.Add(row);
								}
							}
							break;
							
						case ENUM_OPERATORS.eLessThan:
							foreach (Hashtable row in listTables)
							{
								if (float.Parse(row[strWhere[i - 1]] as string) <= float.Parse(strWhere[i + 1]))
								{
									listRes.Add(row);
								}
							}    
							break;
							
						case ENUM_OPERATORS.eGreaterThan:
							foreach (Hashtable row in listTables)
							{
								if (float.Parse(row[strWhere[i - 1]] as string) >= float.Parse(strWhere[i + 1]))
								{
									listRes.Add(row);
								}
							}
							break;
					}				
				}
			}
		}

		// 검색 결과가 하나도 없을 경우
		if (listRes.Count < 1)
		{
			return result;
		}
		
		// Limit 절이 있으면
		if (!string.IsNullOrEmpty(strLimitClause))
		{
			List<Hashtable> listNewRes = new List<Hashtable>();
			string[] strLimitClauseParse = strLimitClause.Split(',');
			
			// Limit is "start,count", and the end is clamped to the result size: "limit 2,10" on 5
			// rows returns rows 2 to 4. A negative start throws.
			for (int i = int.Parse(strLimitClauseParse[0]), 
				nEnd = System.Math.Min(int.Parse(strLimitClauseParse[0]) + int.Parse(strLimitClauseParse[1]), listRes.Count);
				i < nEnd; i++)
			{
				Hashtable listParsedInfo = listRes[i];
				listNewRes.Add(listParsedInfo);
			}
			
			listRes = listNewRes;
		}
		
		// Select tokens are concatenated without spaces, so columns must be separated by commas,
		// as in "select id,name".
		string[] strSelect = strSelectCmd.Split(',');
		if (strSelect[0].Equals("*"))
		{
			// "*" returns the stored row tables themselves, so changes to them alter the loaded
			// data.
			return listRes;
		}
		
		
		//	
		// 마지막으로 select 구문으로 표시할 항목을 선택하여 실행
		//	
		foreach (Hashtable oneRaw in listRes)
		{
			Hashtable hashtableNode = new Hashtable();

			foreach(string strField in strSelect)
			{
				// A missing column is stored as a null value, and a repeated column name throws on
				// Add.
				hashtableNode.Add(strField, oneRaw[strField] as string);
			}

			result.Add(hashtableNode);
		}

		return result;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		
	}
	
	
}
